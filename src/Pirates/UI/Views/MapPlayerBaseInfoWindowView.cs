/*
 * Unity view for the player base window. It holds serialized references to texts, images and
 * buttons, and exposes events that the mediator subscribes to. SetContent fills every widget from
 * a MapPlayerBaseEntity, and SetState switches the layout through named state machine states.
 * Button clicks are bound to OneListener objects in OnEnable and unbound in OnDisable. Because the
 * events add and remove handlers on those same objects, the mediator's subscriptions outlive a
 * disable and enable; only the button wiring is redone.
 */
using System;
using MVC.Unity;
using Pirates.UI.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MapPlayerBaseInfoWindowView : BaseWindowView
    {
        /// <summary>
        /// SetState maps these values to the state names "my", "clan", "enemy" and "shield".
        /// </summary>
        public enum States
        {
            My,
            Clan,
            Enemy,
            Shield
        }

        /// <summary>
        /// The button is shown or hidden through IsFavouriteAvailable. The _isFavourite image's
        /// enabled flag marks a favourite cell.
        /// </summary>
        [Header("FAVOUTITE")] 
        [SerializeField] 
        private Button _favouriteButton;
        
        [SerializeField]
        private Image _isFavourite;
        
        /// <summary>
        /// The whole container is shown or hidden from IsSubTitle, so subtitle text can remain set
        /// while hidden.
        /// </summary>
        [Header("TITLE")]
        [SerializeField] 
        private GameObject _subTitleContainer;

        [SerializeField]
        private Text _subTitle;

        [SerializeField] 
        private Text _description;

        [SerializeField]
        private Text _coords;
        
        [SerializeField]
        private Text _level;

        [SerializeField, Header("USER")]
        private Text _userName;
        
        [SerializeField]
        private Text _clanTitle;

        [SerializeField]
        private Text _clanName;

        [SerializeField]
        private Text _powerTitle;

        [SerializeField]
        private Text _power;

        [SerializeField]
        private ImageOverride _icon;

        [SerializeField]
        private ImageOverride _userIcon;

        /// <summary>
        /// Both this icon and _userInfoButton raise PLAYER_INFO through the same listener.
        /// </summary>
        [SerializeField]
        private Button _userInfoIcon;
        
        [SerializeField]
        private Button _userInfoButton;

        /// <summary>
        /// SetContent only sets the texts of these buttons; it does not show or hide them.
        /// </summary>
        [SerializeField, Header("BUTTONS")]
        private ButtonLabel _myUserButton;

        [SerializeField]
        private ButtonLabel _clanReinforcementButton;

        [SerializeField]
        private ButtonLabel _clanHelpButton;

        [SerializeField]
        private ButtonLabel _enemyAttackButton;
        
        [SerializeField]
        private ButtonLabel _enemyAutoAttackButton;

        [SerializeField]
        private ButtonLabel _enemySpyButton;

        [SerializeField]
        private ButtonLabel _enemyStormButton;

        /// <summary>
        /// Receives the state names from SetState. _shaderSwitcherCollector is set from
        /// IsUserServer in SetContent.
        /// </summary>
        [SerializeField, Header("STATES")]
        private StateMachines _stateMachines;

        [SerializeField]
        private ShaderSwitcherCollector _shaderSwitcherCollector;
        
        /// <summary>
        /// There is one listener behind each public event. _playerInfoListener is bound to two
        /// buttons.
        /// </summary>
        private readonly OneListener _clickFavouriteListener = new OneListener();
        private readonly OneListener _myClickListener = new OneListener();
        private readonly OneListener _enemtAttackListener = new OneListener();
        private readonly OneListener _enemyAutoAttackListener = new OneListener();
        private readonly OneListener _enemySpyListener = new OneListener();
        private readonly OneListener _enemyStormListener = new OneListener();
        private readonly OneListener _clanReinforcementListener = new OneListener();
        private readonly OneListener _clanHelpListener = new OneListener();
        private readonly OneListener _playerInfoListener = new OneListener();

        /// <summary>
        /// Each event forwards add and remove to its listener object rather than to a delegate
        /// field.
        /// </summary>
        public event Action CLICK_FAVOURITE
        {
            add { _clickFavouriteListener.Add(value); }
            remove { _clickFavouriteListener.Remove(value); }
        }
        
        public event Action MY_CLICK
        {
            add { _myClickListener.Add(value); }
            remove { _myClickListener.Remove(value); }
        }

        public event Action ENEMY_ATTACK
        {
            add { _enemtAttackListener.Add(value); }
            remove { _enemtAttackListener.Remove(value); }
        }
        
        public event Action ENEMY_AUTO_ATTACK
        {
            add { _enemyAutoAttackListener.Add(value); }
            remove { _enemyAutoAttackListener.Remove(value); }
        }

        public event Action ENEMY_SPY
        {
            add { _enemySpyListener.Add(value); }
            remove { _enemySpyListener.Remove(value); }
        }

        public event Action ENEMY_STORM
        {
            add { _enemyStormListener.Add(value); }
            remove { _enemyStormListener.Remove(value); }
        }

        public event Action CLAN_REINFORCEMENT
        {
            add { _clanReinforcementListener.Add(value); }
            remove { _clanReinforcementListener.Remove(value); }
        }

        public event Action CLAN_HELP
        {
            add { _clanHelpListener.Add(value); }
            remove { _clanHelpListener.Remove(value); }
        }
        
        public event Action PLAYER_INFO
        {
            add { _playerInfoListener.Add(value); }
            remove { _playerInfoListener.Remove(value); }
        }

        /// <summary>
        /// Backed directly by the enabled flag of the favourite marker image.
        /// </summary>
        public bool IsFavourite
        {
            get { return _isFavourite.enabled; }
            set { _isFavourite.enabled = value; }
        }

        /// <summary>
        /// Reads activeSelf, so it reports the button's own flag even when a parent object is
        /// inactive.
        /// </summary>
        public bool IsFavouriteAvailable
        {
            get { return _favouriteButton.gameObject.activeSelf; }
            set { _favouriteButton.gameObject.SetActive(value); }
        }
        
        /// <summary>
        /// Exposed so the mediator can register this button under a UI link key.
        /// </summary>
        internal ButtonLabel EnemyAttackButton
        {
            get { return _enemyAttackButton; }
        }

        /// <summary>
        /// Copies every entity field into its widget. For example, coordinates (12, 7) are shown as
        /// "x:12, y:7". Both icons are assigned through AsyncImageUtils.
        /// </summary>
        public void SetContent(MapPlayerBaseEntity entity)
        {
            IsFavourite = entity.IsFavourite;
            IsFavouriteAvailable = entity.IsFavouriteAvailable;
            TitleLabel = entity.Title;
            _subTitle.text = entity.SubTitle;
            _description.text = entity.Desctiption;
            _coords.text = string.Format("x:{0}, y:{1}", entity.Coords.x, entity.Coords.y);
            _level.text = entity.Level;
            _userName.text = entity.UserName;
            AsyncImageUtils.SetSprite(_userIcon, entity.UserIcon);
            AsyncImageUtils.SetSprite(_icon, entity.Icon);
            _clanTitle.text = entity.UserClanTitle;
            _clanName.text = entity.UserClanName;
            _powerTitle.text = entity.PowerTitle;
            _power.text = entity.Power;
            _myUserButton.text = entity.MyButton;
            _clanReinforcementButton.text = entity.ClanReinForcementButton;
            _clanHelpButton.text = entity.ClanHelpButton;
            _enemyAttackButton.text = entity.EnemyAttackButton;
            _enemyAutoAttackButton.text = entity.EnemyAutoAttackButton;
            _enemySpyButton.text = entity.EnemySpyButton;
            _enemyStormButton.text = entity.EnemyStormButton;
            _subTitleContainer.SetActive(entity.IsSubTitle);
            
            // The shader switcher is set from whether the viewed map is the user's own server.
            _shaderSwitcherCollector.Set(entity.IsUserServer);
        }

        /// <summary>
        /// The switch has no default, so any other value applies no state.
        /// </summary>
        public void SetState(States state)
        {
            switch (state)
            {
                case States.My:
                    _stateMachines.Apply("my");
                    break;
                case States.Clan:
                    _stateMachines.Apply("clan");
                    break;
                case States.Enemy:
                    _stateMachines.Apply("enemy");
                    break;
                case States.Shield:
                    _stateMachines.Apply("shield");
                    break;
            }
        }

        /// <summary>
        /// Binds ten clicks to their listeners; OnDisable removes the same ten, so changes here
        /// must be mirrored there.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_favouriteButton, _clickFavouriteListener);
            UIUtils.AddClickListener(_myUserButton, _myClickListener);
            UIUtils.AddClickListener(_clanReinforcementButton, _clanReinforcementListener);
            UIUtils.AddClickListener(_clanHelpButton, _clanHelpListener);
            UIUtils.AddClickListener(_enemyAttackButton, _enemtAttackListener);
            UIUtils.AddClickListener(_enemySpyButton, _enemySpyListener);
            UIUtils.AddClickListener(_enemyStormButton, _enemyStormListener);
            
            UIUtils.AddClickListener(_userInfoButton, _playerInfoListener);
            UIUtils.AddClickListener(_userInfoIcon, _playerInfoListener);
            
            UIUtils.AddClickListener(_enemyAutoAttackButton, _enemyAutoAttackListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_favouriteButton, _clickFavouriteListener);
            UIUtils.RemoveClickListener(_myUserButton, _myClickListener);
            UIUtils.RemoveClickListener(_clanReinforcementButton, _clanReinforcementListener);
            UIUtils.RemoveClickListener(_clanHelpButton, _clanHelpListener);
            UIUtils.RemoveClickListener(_enemyAttackButton, _enemtAttackListener);
            UIUtils.RemoveClickListener(_enemySpyButton, _enemySpyListener);
            UIUtils.RemoveClickListener(_enemyStormButton, _enemyStormListener);
                        
            UIUtils.RemoveClickListener(_userInfoButton, _playerInfoListener);
            UIUtils.RemoveClickListener(_userInfoIcon, _playerInfoListener);
            UIUtils.RemoveClickListener(_enemyAutoAttackButton, _enemyAutoAttackListener);
        }
    }
}
