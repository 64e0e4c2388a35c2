/*
 * Shows the info window for an NPC on the map. It fills the window's texts from a
 * MapNpcInfoEntity, forwards button clicks to subscribers and switches the window's look through
 * named states. Each public event stores its handlers in its own OneListener. OnEnable wires every
 * listener to its button, OnDisable unwires them and OnDestroy drops all subscribers. SetContent
 * writes the fixed texts and ends in SetRequirements, which picks the attack state. The Update and
 * Set methods refresh the live values afterwards, and the serial attack state is remembered so
 * repeated calls skip reapplying it.
 */
using System;
using Locations.PathSearchers;
using Pirates.Managers;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI
{
    public class MapNpcInfoWindowView : BaseWindowView
    {
        /// <summary>
        /// Each member's name is passed as a string to the state machine by SetState, so a renamed
        /// member no longer matches the state it used to select. The members form groups: energy,
        /// serial attack, and attack availability or requirement.
        /// </summary>
        public enum States
        {
            energy_max,
            energy_progress,
            serial_attack,
            no_serial_attack,
            attack_available,
            attack_not_available,
            attack_need_skill,
            attack_need_clan,
            attack_need_hero
        }
        /// <summary>
        /// Handlers are kept in _favouriteListener rather than on the button, so subscribing works
        /// even while the window is disabled and the button is not wired; the same holds for every
        /// event below.
        /// </summary>
        public event Action FAVOURITE
        {
            add { _favouriteListener.Add(value); }
            remove { _favouriteListener.Remove(value); }
        }

        public event Action ATTACK
        {
            add { _attackListener.Add(value); }
            remove { _attackListener.Remove(value); }
        }

        public event Action POWER_ATTACK
        {
            add { _powerAttackListener.Add(value); }
            remove { _powerAttackListener.Remove(value); }
        }

        public event Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        public event Action ADD_ENERGY
        {
            add { _addEnergyListener.Add(value); }
            remove { _addEnergyListener.Remove(value); }
        }

        public event Action UPGRADE_SKILL
        {
            add { _upgradeListener.Add(value); }
            remove { _upgradeListener.Remove(value); }
        }

        public event Action INFO
        {
            add { _infoListener.Add(value); }
            remove { _infoListener.Remove(value); }
        }

        /// <summary>
        /// Unlike the other events, this listener is tied to _needClanButton once in Start and is
        /// not rewired on enable or disable.
        /// </summary>
        public event Action CLANS
        {
            add { _clansListener.Add(value);}
            remove { _clansListener.Remove(value);}
        }

        public event Action HERO_INFO
        {
            add { _heroInfoListener.Add(value); }
            remove { _heroInfoListener.Remove(value); }
        }

        #region Attack buttons

        /// <summary>
        /// Availability is represented only by the shader switcher's IsEnable flag; this property
        /// does not touch the button's own click handling.
        /// </summary>
        public bool AttackAvailable
        {
            get { return _attackShaderSwitcher.IsEnable; }
            set { _attackShaderSwitcher.IsEnable = value; }
        }
        public bool PowerAttackAvailable
        {
            get { return _powerAttackShaderSwitcher.IsEnable; }
            set { _powerAttackShaderSwitcher.IsEnable = value; }
        }

        #endregion


        #region States

        /// <summary>
        /// Holds only serial_attack or no_serial_attack, because SetState records nothing else.
        /// Before any serial state is set it holds the enum default, energy_max.
        /// </summary>
        public States SerialAttackState { get { return _serialAttackState; } }

        #endregion


        #region Favourite

        /// <summary>
        /// Favourite status is shown by enabling or disabling the _isFavourite image, so the getter
        /// reflects that image's enabled flag.
        /// </summary>
        public bool IsFavourite
        {
            get { return _isFavourite.enabled; }
            set { _isFavourite.enabled = value; }
        }

        /// <summary>
        /// Hiding the button deactivates its whole GameObject, and activeSelf reports that object's
        /// own flag whatever its parents' state.
        /// </summary>
        public bool IsFavouriteAvailable
        {
            get { return _favouriteButton.gameObject.activeSelf; }
            set { _favouriteButton.gameObject.SetActive(value); }
        }

        #endregion

        #region User

        /// <summary>
        /// Write-only: the value is passed straight to _shaderSwitcherCollector.Set and nothing
        /// here keeps it.
        /// </summary>
        public bool IsUserServer
        {
            set { _shaderSwitcherCollector.Set(value);}
        }

        #endregion

        #region Serialized

        [SerializeField] UnityEngine.UI.Button _favouriteButton;
        [SerializeField] UnityEngine.UI.Image _isFavourite;


        [SerializeField] ButtonLabel _attackButton;
        [SerializeField] ShaderSwitcher _attackShaderSwitcher;

        [SerializeField] ButtonLabel _powerAttackButton;
        [SerializeField] ShaderSwitcher _powerAttackShaderSwitcher;
        
        [SerializeField] ButtonLabel _cancelButton;
        [SerializeField] ButtonLabel _addEnergyButton;

        [SerializeField] ImageOverride _icon;
        [SerializeField] UnityEngine.UI.Button _infoButton;
        [SerializeField] UnityEngine.UI.Text _description;
        [SerializeField] UnityEngine.UI.Text _coords;
        [SerializeField] UnityEngine.UI.Text _level;
        [SerializeField] UnityEngine.UI.Slider _hpSlider;
        [SerializeField] UnityEngine.UI.Text _hpPercent;


        [SerializeField] UnityEngine.UI.Image _userIcon;
        [SerializeField] UnityEngine.UI.Text _userName;
        [SerializeField] UnityEngine.UI.Button _userInfo;
        [SerializeField] UnityEngine.UI.Text _userLevel;
	        
        [SerializeField] UnityEngine.UI.Text _userEnergyPercent;
        [SerializeField] UnityEngine.UI.Text _userEnergyTitle;
        [SerializeField] UnityEngine.UI.Text _userEnergyRemainingTime;
        [SerializeField] UnityEngine.UI.Text _userEnergyMaxTitle;
        [SerializeField] UnityEngine.UI.Slider _userEnergySlider;

        [SerializeField] UnityEngine.UI.Text _serialAttackTitle;
        [SerializeField] UnityEngine.UI.Text _serialAttackDescription;
        [SerializeField] UnityEngine.UI.Text _serialActiveBonusTitle;
        [SerializeField] UnityEngine.UI.Text _serialActiveBonusValue;
        [SerializeField] UnityEngine.UI.Text _serialActiveTimeTitle;
        [SerializeField] UnityEngine.UI.Text _serialActiveTimeValue;
        
		[SerializeField] UnityEngine.UI.Text _needSkillTitle;
        [SerializeField] UnityEngine.UI.Text _needSkillDescription;
		[SerializeField] ButtonLabel _needSkillUpgradeButton;

        [SerializeField] UnityEngine.UI.Text _needClanTitle;
        [SerializeField] UnityEngine.UI.Text _needClanDescription;
        /// <summary>
        /// May be left unassigned; Start, OnDestroy and SetContent each test it before use.
        /// </summary>
        [SerializeField] UnityEngine.UI.ButtonLabel _needClanButton;

        [SerializeField] UnityEngine.UI.Text _needHeroTitle;
        [SerializeField] UnityEngine.UI.Text _needHeroDescription;

		[SerializeField] UnityEngine.UI.Text _requirementsTitle;
		[SerializeField] SpriteToggle _requirementHeroIcon;
		[SerializeField] UnityEngine.UI.Text _requirementHeroLabel;
		[SerializeField] SpriteToggle _requirementSkillIcon;
		[SerializeField] UnityEngine.UI.Text _requirementSkillLabel;
		[SerializeField] SpriteToggle _requirementClanIcon;
		[SerializeField] UnityEngine.UI.Text _requirementClanLabel;


        [SerializeField] UnityEngine.UI.Text _timeMarchTitle;
        [SerializeField] UnityEngine.UI.Text _timeMarch;

        [SerializeField] UnityEngine.UI.Text _beat1Title;
        [SerializeField] UnityEngine.UI.Text _beat1;
        [SerializeField] UnityEngine.UI.Text _energy1;
        [SerializeField] UnityEngine.UI.Text _beat2Title;
        [SerializeField] UnityEngine.UI.Text _beat2;
        [SerializeField] UnityEngine.UI.Text _energy2;
        [SerializeField] MVC.Unity.StateMachines _stateMachines;

        [SerializeField] ShaderSwitcherCollector _shaderSwitcherCollector;
        #endregion

        #region Private variables

        readonly OneListener _favouriteListener = new OneListener();
        readonly OneListener _attackListener = new OneListener();
        readonly OneListener _powerAttackListener = new OneListener();
        readonly OneListener _cancelListener = new OneListener();
        readonly OneListener _addEnergyListener = new OneListener();
        readonly OneListener _upgradeListener = new OneListener();
        readonly OneListener _infoListener = new OneListener();
        readonly OneListener _clansListener = new OneListener();
        readonly OneListener _heroInfoListener = new OneListener();

        /// <summary>
        /// Backing field for SerialAttackState, written only by SetState.
        /// </summary>
        States _serialAttackState;

        #endregion

        /// <summary>
        /// The clan button is hooked up once here instead of in OnEnable, so its handler stays
        /// attached while the window is disabled. The if skips the call when the field is
        /// unassigned or its object destroyed, using Unity's object comparison.
        /// </summary>
        void Start()
        {
            if (_needClanButton)
            {	
                _needClanButton.onClick.AddListener(_clansListener.Invoke);
            }
        }


        /// <summary>
        /// Wiring each listener on enable and unwiring it in OnDisable keeps a button from holding
        /// the same listener twice across enable and disable cycles.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            _favouriteButton.AddClickListener(_favouriteListener);
            _attackButton.AddClickListener(_attackListener);
            _powerAttackButton.AddClickListener(_powerAttackListener);
            _cancelButton.AddClickListener(_cancelListener);
            _addEnergyButton.AddClickListener(_addEnergyListener);
            _needSkillUpgradeButton.AddClickListener(_upgradeListener);
            _infoButton.AddClickListener(_infoListener);
            _userInfo.AddClickListener(_heroInfoListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _favouriteButton.RemoveClickListener(_favouriteListener);
            _attackButton.RemoveClickListener(_attackListener);
            _powerAttackButton.RemoveClickListener(_powerAttackListener);
            _cancelButton.RemoveClickListener(_cancelListener);
            _addEnergyButton.RemoveClickListener(_addEnergyListener);
            _needSkillUpgradeButton.RemoveClickListener(_upgradeListener);
            _infoButton.RemoveClickListener(_infoListener);
            _userInfo.RemoveClickListener(_heroInfoListener);
        }

        /// <summary>
        /// The RemoveAll calls empty the subscriber lists, and RemoveAllListeners clears every
        /// listener added from script to the clan button's onClick.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _favouriteListener.RemoveAll();
            _attackListener.RemoveAll();
            _powerAttackListener.RemoveAll();
            _cancelListener.RemoveAll();
            _addEnergyListener.RemoveAll();
            _upgradeListener.RemoveAll();
            _infoListener.RemoveAll();
            _heroInfoListener.RemoveAll();
            if (_needClanButton)
            {
            	_needClanButton.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Meant to be called once per NPC. Energy, attack energy, HP and serial attack values are
        /// set or refreshed through their own methods afterwards.
        /// </summary>
        public void SetContent(MapNpcInfoEntity entity)
        {
            TitleLabel = entity.Title;
	    
	        _userEnergyMaxTitle.text = entity.HeroEnergyMaxTitle;
	        _userEnergyTitle.text = entity.HeroEnergyTitle;
	        _userIcon.SetSprite(entity.HeroIcon);
	        _userLevel.text = entity.HeroLevel;
	        _userName.text = entity.HeroName;

            _icon.SetSprite(entity.Icon);
            _level.text = entity.Level;
            this.SetHp(entity.Hp, entity.MaxHp);
            // For example, coordinates 12 and 34 read "x:12, y:34".
            _coords.text = string.Format("x:{0}, y:{1}", entity.Coords.x, entity.Coords.y);

            if (_needClanButton)
            {
            	_needClanButton.text = entity.ClanTitle;
			}

			_requirementsTitle.text = entity.RequirementTitle;

			_needClanTitle.text = entity.NeedClanTitle;
			_needClanDescription.text = entity.NeedClanDescription;

			_needSkillTitle.text = entity.NeedSkillTitle;
			_needSkillDescription.text = entity.NeedSkillDescription;

			_needHeroTitle.text = entity.NeedHeroTitle;
			_needHeroDescription.text = entity.NeedHeroDescription;

			_addEnergyButton.text = entity.ButtonAddEnergy;
            _attackButton.text = entity.ButtonAttack;
            _cancelButton.text = entity.ButtonCancel;
            _powerAttackButton.text = entity.ButtonPowerAttack;
			_needSkillUpgradeButton.text = entity.ButtonUpgrade;

            _description.text = entity.Description;

			_serialActiveBonusTitle.text = entity.SerialAttackBonusTitle;
            _serialActiveTimeTitle.text = entity.SerialAttackTimeTitle;
            _serialAttackTitle.text = entity.SerialAttackTitle;
            _serialAttackDescription.text = entity.SerialAttackDescription;

            _timeMarchTitle.text = entity.TimeMarchTitle;
            _timeMarch.text = entity.TimeMarchValue;


            _beat1Title.text = entity.BeatTitle1;
            _beat2Title.text = entity.BeatTitle2;
            // The simple attack count is a fixed "1"; the power attack count comes from
            // UpdateAttackEnergy into _beat2.
            _beat1.text = "1";

            // Runs last so the requirement state overrides any attack state applied earlier.
            this.SetRequirements(entity);
        }

        /// <summary>
        /// Counts how many of the three requirements are unmet. None gives attack_available. Two or
        /// more give attack_not_available and fill all three requirement rows, each toggle showing
        /// whether that requirement is missing. Exactly one picks the matching single-requirement
        /// state. Example: clan and hero needed gives a count of 2, so attack_not_available with
        /// the clan and hero icons toggled on and the skill icon off.
        /// </summary>
        public void SetRequirements(MapNpcInfoEntity entity)
        {
        	int currentCount = 0;
			if (entity.RequirementNeedClan) currentCount++;
			if (entity.RequirenemtNeedHero) currentCount++;
			if (entity.RequirementNeedSkill) currentCount++;
			if (currentCount == 0)
			{
				this.SetState(States.attack_available);
				return;
			}

			if (currentCount > 1)
			{
				this.SetState(States.attack_not_available);
				_requirementClanLabel.text = entity.RequirementNeedClanTitle;
				_requirementClanIcon.toggled = entity.RequirementNeedClan;

				_requirementHeroLabel.text = entity.RequirementNeedHeroTitle;
				_requirementHeroIcon.toggled = entity.RequirenemtNeedHero;

				_requirementSkillLabel.text = entity.RequirementNeedSkillTitle;
				_requirementSkillIcon.toggled = entity.RequirementNeedSkill;
			}
			else if (entity.RequirementNeedClan)
			{
				this.SetState(States.attack_need_clan);
			}
			else if (entity.RequirementNeedSkill)
			{
				this.SetState(States.attack_need_skill);
			}
			else if (entity.RequirenemtNeedHero)
			{
				this.SetState(States.attack_need_hero);
			}
        }

        /// <summary>
        /// Suitable for repeated calls: the state is applied only on the switch into serial_attack,
        /// while the time and bonus texts are rewritten every call.
        /// </summary>
        public void SetBonusSerialAttack(string time, string bonus)
        {
            if (this.SerialAttackState != States.serial_attack)
                this.SetState(States.serial_attack);

            _serialActiveTimeValue.text = time;
            _serialActiveBonusValue.text = bonus;
        }
        public void SetNonBonusSerialAttack()
        {
            if (this.SerialAttackState != States.no_serial_attack)
                this.SetState(States.no_serial_attack);
        }

        /// <summary>
        /// The state is chosen by comparing the raw floats, where current at or above total counts
        /// as full. The counter text truncates both values to int and formats them with group
        /// separators. Example in an English culture: 1234.7 of 2000 gives slider 0.61735 and
        /// "1,234/2,000".
        /// </summary>
        public void UpdateEnergy(float current, float total, string time)
        {
            if (current >= total)
			{
				this.SetState(States.energy_max);
			}
			else
			{
				this.SetState(States.energy_progress);
			}

            _userEnergySlider.value = current / total;
            _userEnergyRemainingTime.text = time;
            _userEnergyPercent.text = (((int) current).ToString("#,0") + "/" + ((int) total).ToString("#,0"));
        }

        public void UpdateAttackEnergy(string simpleAttackEnergy, string powerAttackEnergy, string powerAttackCount)
        {
            _energy1.text = simpleAttackEnergy;
            _beat2.text = powerAttackCount;
            _energy2.text = powerAttackEnergy;
        }

        /// <summary>
        /// Clamps current to total so the percent never exceeds 100. The ratio is scaled by 10000,
        /// rounded, then divided by 100, keeping two decimals. Example: 75 of 200 gives 3750 / 100
        /// = 37.5, shown as "37.5%"; 250 of 200 is clamped to 200 and shows "100%".
        /// </summary>
        public void SetHp(float current, float total)
        {
            if (current > total) current = total;
            var percent = MathHelper.Round(current / total * 10000.0f) / 100.0f;
            _hpPercent.text = percent + "%";
            _hpSlider.value = current / total;
        }

        public void SetState(States state)
        {
            // Every state is applied to the state machine. Only the two serial states are
            // recorded, so energy and attack state changes leave SerialAttackState untouched.
            _stateMachines.Apply(state.ToString());
            if (state == States.serial_attack || state == States.no_serial_attack)
                _serialAttackState = state;
        }
    }
}
