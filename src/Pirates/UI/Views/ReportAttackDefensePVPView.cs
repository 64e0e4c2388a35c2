/*
 * Renders a PvP attack/defense battle report from a ReportAttackDefensePVPEntity. SetData is a
 * coroutine that writes the entity's fields through null-tolerant properties one section at a time
 * and starts builder coroutines that fill pooled child views. Rewards and lost units are placed by
 * hand on a grid. Players and bonuses are placed by vertical layout groups. Clicks on buttons and
 * on child views are forwarded to public events: they are subscribed in OnEnable and removed in
 * OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using MVC;
using Pirates.Components;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    /// <summary>
    /// Almost every widget property tolerates an unassigned inspector reference, so the same class
    /// can drive prefabs that leave some sections out; only the preloader-related containers and
    /// the pooled containers are required.
    /// </summary>
    public class ReportAttackDefensePVPView : BaseWindowView, IDisposable
    {
        #region Variables
        /// <summary>
        /// Number of lost-unit cells per grid line in SetUnitsData. It is used there as an integer
        /// divisor, so it must stay above zero.
        /// </summary>
        [SerializeField]
        private int _troopsInRow = 3;
        #region Main Containers
        /// <summary>
        /// Shown while the preloader is hidden and hidden while it shows; see the Preloader
        /// property.
        /// </summary>
        [Header("MAIN CONTAINERS")]
        [SerializeField]
        private GameObject _mainContainer;
        [SerializeField]
        private GameObject _bottomContainer;
        /// <summary>
        /// Preloader reads and writes this field, _mainContainer and _bottomContainer without null
        /// checks, so all three must be assigned.
        /// </summary>
        [SerializeField]
        private GameObject _preloader;
        #endregion

        #region Top Info
        [SerializeField]
        [Header("TOP INFO")]
        private Text _winDefeatLabel;
        [SerializeField]
        private ImageOverride _banner;
        [SerializeField]
        private Text _locationLabel;
        [SerializeField]
        private Text _locationValueLabel;
        [SerializeField]
        private Text _coordinatesLabel;
        [SerializeField]
        private Text _coordinatesValueLabel;
        [SerializeField]
        private Button _coordinatesButton;
        [SerializeField]
        private Text _dateLabel;
        [SerializeField]
        private Text _timeLabel;
        #endregion

        #region Rewards
        /// <summary>
        /// Parent of the pooled ReportRewardView items. SetRewards positions them by localPosition,
        /// not by a layout group, and sizes this container to fit them.
        /// </summary>
        [Header("REWARDS")]
        [SerializeField]
        private GameObject _rewardsContainer;
        /// <summary>
        /// Its root must carry a ReportRewardView, because SetRewards looks it up with GetComponent
        /// on the new instance.
        /// </summary>
        [SerializeField]
        private GameObject _rewardPrefab;
        [SerializeField]
        private Text _rewardLabel;
        [SerializeField]
        private GameObject _rewardTitle;
        /// <summary>
        /// Reward grid metrics used by SetRewards: cell height, gap between the two columns
        /// (_rewardXOffset), gap between lines (_rewardYOffset), left and right margin
        /// (_rewardSideOffset), the drop from the top (_rewardTopOffset), and a bottom margin that
        /// is counted twice in the container height.
        /// </summary>
        [SerializeField]
        private int _rewardHeight;
        [SerializeField]
        private int _rewardXOffset;
        [SerializeField]
        private int _rewardYOffset;
        [SerializeField]
        private int _rewardSideOffset;
        [SerializeField]
        private int _rewardTopOffset;
        [SerializeField]
        private int _rewardBottomOffset;
        #endregion

        #region Attack Defence
        /// <summary>
        /// SetData fills these two fixed player views. OnEnable hooks their info and coordinates
        /// clicks into the same handlers used by the pooled player rows.
        /// </summary>
        [SerializeField]
        [Header("ATTACK / DEFENCE")]
        private ReportPlayerView _leftAttackDefenceContainer;
        [SerializeField]
        private ReportPlayerView _rightAttackDefenceContainer;
        #endregion

        #region Heroes
        [SerializeField]
        [Header("HERO CONTAINERS")]
        private ReportHeroView _leftHero;
        [SerializeField]
        private ReportHeroView _rightHero;
        #endregion

        #region Units
        [Header("TROOPS CONTAINERS")]
        [SerializeField]
        private GameObject _yourTroopsLostContainer;
        [SerializeField]
        private GameObject _enemyTroopsLostContainer;
        /// <summary>
        /// Troop grid metrics: the cell width and height, the y of the first line
        /// (_troopsYPosition, whose absolute value also counts toward the container height), one
        /// spacing used both across and down (_troopsOffset), and extra height below the last line.
        /// </summary>
        [SerializeField]
        private int _troopsWidth;
        [SerializeField]
        private int _troopsHeight;
        [SerializeField]
        private int _troopsYPosition;
        [SerializeField]
        private int _troopsOffset;
        [SerializeField]
        private int _troopsBottomOffset;
        [SerializeField]
        private LayoutElement _yourTroopsLayoutElement;
        [SerializeField]
        private LayoutElement _enemyTroopsLayoutElement;
        [SerializeField]
        private RectTransform _yourTroopsRectTransform;
        [SerializeField]
        private RectTransform _enemyTroopsRectTransform;
        [SerializeField]
        private Text _yourTroopsLostLabel;
        [SerializeField]
        private Text _enemyTroopsLostLabel;
        [SerializeField]
        private Text _yourNoTroopsLostLabel;
        [SerializeField]
        private Text _enemyNoTroopsLostLabel;
        [SerializeField]
        private GameObject _yourNoTroopsLostContainer;
        [SerializeField]
        private GameObject _enemyNoTroopsLostContainer;
        [SerializeField]
        private GameObject _yourTroopsLostInfoContainer;
        [SerializeField]
        private GameObject _enemyTroopsLostInfoContainer;
        [SerializeField]
        private GameObject _yourTroopsLostProgressContainer;
        [SerializeField]
        private GameObject _enemyTroopsLostProgressContainer;
        /// <summary>
        /// Written by SetYourLostTroopsProgress and SetEnemyLostTroopsProgress, which set the range
        /// before the value.
        /// </summary>
        [SerializeField]
        private Slider _yourTroopsLostProgressSlider;
        [SerializeField]
        private Slider _enemyTroopsLostProgressSlider;
        [SerializeField]
        private Text _yourTroopsLostProgressLabel;
        [SerializeField]
        private Text _enemyTroopsLostProgressLabel;

        /// <summary>
        /// Its root must carry a ReportUnitView. An instance without one is logged and its slot is
        /// skipped.
        /// </summary>
        [SerializeField]
        private GameObject _lostUnitPrefab;
        #endregion

        #region Bonuses
        [SerializeField]
        [Header("BONUSES CONTAINERS")]
        private GameObject _yourBonusesBlock;
        [SerializeField]
        private GameObject _enemyBonusesBlock;
        [SerializeField]
        private Text _yourBonusesLabel;
        [SerializeField]
        private Text _enemyBonusesLabel;
        [SerializeField]
        private Text _yourNoBonusesLabel;
        [SerializeField]
        private Text _enemyNoBonusesLabel;
        [SerializeField]
        private GameObject _yourBonusesInfoContainer;
        [SerializeField]
        private GameObject _enemyBonusesInfoContainer;
        [SerializeField]
        private GameObject _yourNoBonusesContainer;
        [SerializeField]
        private GameObject _enemyNoBonusesContainer;
        /// <summary>
        /// SetBonusesData only activates and fills the ReportBonusView items; this layout group
        /// decides where they sit.
        /// </summary>
        [SerializeField]
        private VerticalLayoutGroup _yourBonusesContainer;
        [SerializeField]
        private VerticalLayoutGroup _enemyBonusesContainer;

        [SerializeField]
        private GameObject _bonusPrefab;
        #endregion

        #region Players
        [SerializeField]
        [Header("PLAYERS CONTAINERS")]
        private VerticalLayoutGroup _yourPlayersContainer;
        [SerializeField]
        private VerticalLayoutGroup _enemyPlayersContainer;

        [SerializeField]
        private GameObject _playerPrefab;
        #endregion

        #region Bottom
        [SerializeField]
        [Header("BOTTOM PANEL")]
        private Button _leftArrow;
        [SerializeField]
        private Button _rightArrow;
        [SerializeField]
        private Button _fullReportButton;
        [SerializeField]
        private Text _fullReportButtonText;
        [SerializeField]
        private Button _repeatButton;
        [SerializeField]
        private Text _repeatButtonText;
        #endregion

        #region SolrilioComponent
        [SerializeField]
        [Header("SIZE NORMALIZER COMPONENT")]
        private SolrilioComponent _solrilioComponent;
        #endregion

        #region Layout Groups
        /// <summary>
        /// Each element's minHeight is set to 0 at the start of SetData, so heights from a
        /// previously shown report do not carry over.
        /// </summary>
        [SerializeField]
        private List<LayoutElement> _resetLayoutElements;
        #endregion
        #endregion

        #region Events
        #region OnLeftArrowClick
        /// <summary>
        /// Each public event below stores its handlers in a OneListener field, and a private
        /// handler near the end of the class calls Invoke on it. Callers subscribe to the view
        /// rather than to the Unity buttons or child views.
        /// </summary>
        private readonly OneListener _onLeftArrow = new OneListener();
        public event Action OnLeftArrowClick
        {
            add { _onLeftArrow.Add(value); }
            remove { _onLeftArrow.Remove(value); }
        }
        #endregion

        #region OnRightArrowClick
        private readonly OneListener _onRightArrow = new OneListener();
        public event Action OnRightArrowClick
        {
            add { _onRightArrow.Add(value); }
            remove { _onRightArrow.Remove(value); }
        }
        #endregion

        #region OnFullReportClick
        private readonly OneListener _onFullReportClick = new OneListener();
        public event Action OnFullReportClick
        {
            add { _onFullReportClick.Add(value); }
            remove { _onFullReportClick.Remove(value); }
        }
        #endregion

        #region OnRepeatClick
        private readonly OneListener _onRepeatClick = new OneListener();
        public event Action OnRepeatClick
        {
            add { _onRepeatClick.Add(value); }
            remove { _onRepeatClick.Remove(value); }
        }
        #endregion

        #region OnInfoClick
        /// <summary>
        /// Fed by both fixed attack/defence views and by every row that SetPlayersData shows; the
        /// int is passed through unchanged.
        /// </summary>
        private readonly OneListener<int> _playerInfoClick = new OneListener<int>();
        public event Action<int> OnPlayerInfoClick
        {
            add { _playerInfoClick.Add(value); }
            remove { _playerInfoClick.Remove(value); }
        }
        #endregion

        #region OnCoordinatesClick
        private readonly OneListener _onCoordinatesClick = new OneListener();
        public event Action OnCoordinatesClick
        {
            add { _onCoordinatesClick.Add(value); }
            remove { _onCoordinatesClick.Remove(value); }
        }
        #endregion

        #region OnPlayerCoordinatesClick
        private readonly OneListener<int> _onPlayerCoordinatesClick = new OneListener<int>();
        public event Action<int> OnPlayerCoordinatesClick
        {
            add { _onPlayerCoordinatesClick.Add(value); }
            remove { _onPlayerCoordinatesClick.Remove(value); }
        }
        #endregion

        #region HeroOnAvatarClick
        /// <summary>
        /// Raised by the avatar click of either hero view, carrying that view's int argument.
        /// </summary>
        private readonly OneListener<int> _heroAvatarClick = new OneListener<int>();
        public event Action<int> OnHeroAvatarClick
        {
            add { _heroAvatarClick.Add(value); }
            remove { _heroAvatarClick.Remove(value); }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Runs each time the object becomes active. OnDisable undoes every subscription made here,
        /// so repeated enable/disable cycles do not stack handlers. Each reference is null-checked,
        /// so an unassigned button or child view is simply skipped.
        /// </summary>
        protected override void OnEnable()
        {
            if (_coordinatesButton != null) _coordinatesButton.onClick.AddListener(OnCoordinatesClickHandler);
            if (_leftArrow != null) _leftArrow.onClick.AddListener(OnLeftArrowClickHandler);
            if (_rightArrow != null) _rightArrow.onClick.AddListener(OnRightArrowClickHandler);
            if (_fullReportButton != null) _fullReportButton.onClick.AddListener(OnFullReportClickHandler);
            if (_repeatButton != null) _repeatButton.onClick.AddListener(OnRepeatClickHandler);

            if (_leftAttackDefenceContainer != null)
            {
                _leftAttackDefenceContainer.OnInfoClick += OnOnInfoClick;
                _leftAttackDefenceContainer.OnCoordinatesClick += OnPlayerCoordinatesClickHandler;
            }

            if (_rightAttackDefenceContainer != null)
            {
                _rightAttackDefenceContainer.OnInfoClick += OnOnInfoClick;
                _rightAttackDefenceContainer.OnCoordinatesClick += OnPlayerCoordinatesClickHandler;
            }

            if (_leftHero != null) _leftHero.OnAvatarClick += HeroOnAvatarClick;
            if (_rightHero != null) _rightHero.OnAvatarClick += HeroOnAvatarClick;

            // The base OnEnable runs after this view's own wiring.
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            // RemoveAllListeners drops every listener added in code to these buttons, not only
            // this class's handlers. Listeners configured in the inspector are persistent and
            // Unity keeps them.
            if (_coordinatesButton != null) _coordinatesButton.onClick.RemoveAllListeners();
            if (_leftArrow != null) _leftArrow.onClick.RemoveAllListeners();
            if (_rightArrow != null) _rightArrow.onClick.RemoveAllListeners();
            if (_fullReportButton != null) _fullReportButton.onClick.RemoveAllListeners();
            if (_repeatButton != null) _repeatButton.onClick.RemoveAllListeners();

            if (_leftAttackDefenceContainer != null)
            {
                // Removes the same method groups that OnEnable added to the child views.
                _leftAttackDefenceContainer.OnInfoClick -= OnOnInfoClick;
                _leftAttackDefenceContainer.OnCoordinatesClick -= OnPlayerCoordinatesClickHandler;
            }

            if (_rightAttackDefenceContainer != null)
            {
                _rightAttackDefenceContainer.OnInfoClick -= OnOnInfoClick;
                _rightAttackDefenceContainer.OnCoordinatesClick -= OnPlayerCoordinatesClickHandler;
            }

            if (_leftHero != null) _leftHero.OnAvatarClick -= HeroOnAvatarClick;
            if (_rightHero != null) _rightHero.OnAvatarClick -= HeroOnAvatarClick;

            base.OnDisable();
        }
        #endregion

        #region Properties
        #region SolrilioComponent
        public SolrilioComponent SolrilioComponent
        {
            get { return _solrilioComponent; }
        }
        #endregion

        #region Preloader
        /// <summary>
        /// True means loading: the preloader is shown and the main and bottom containers are
        /// hidden. False reverses all three. The getter reports only the preloader's own active
        /// flag.
        /// </summary>
        public bool Preloader
        {
            get { return _preloader.activeSelf; }
            set
            {
                _mainContainer.SetActive(!value);
                _bottomContainer.SetActive(!value);
                _preloader.SetActive(value);
            }
        }
        #endregion

        #region Top Info
        /// <summary>
        /// Like every text and toggle property here, the getter returns string.Empty or false when
        /// the reference is unassigned, and the setter then does nothing.
        /// </summary>
        public string WinDefeatText
        {
            get { return _winDefeatLabel != null ? _winDefeatLabel.text : string.Empty; }
            set
            {
                if (_winDefeatLabel != null)
                {
                    _winDefeatLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Reads and writes the sprite through the ImageOverride. The getter returns null when the
        /// reference is unassigned.
        /// </summary>
        public AsyncSprite Banner
        {
            get { return _banner != null ? _banner.GetSprite() : null; }
            set
            {
                if (_banner != null)
                {
                    _banner.SetSprite(value);
                }
            }
        }

        public string LocationTitleText
        {
            get { return _locationLabel != null ? _locationLabel.text : string.Empty; }
            set
            {
                if (_locationLabel != null) _locationLabel.text = value;
            }
        }

        public string LocationValueText
        {
            get { return _locationValueLabel != null ? _locationValueLabel.text : string.Empty; }
            set
            {
                if (_locationValueLabel != null) _locationValueLabel.text = value;
            }
        }

        public string CoordinatesTitleText
        {
            get { return _coordinatesLabel != null ? _coordinatesLabel.text : string.Empty; }
            set
            {
                if (_coordinatesLabel != null) _coordinatesLabel.text = value;
            }
        }

        public string CoordinatesValueLabel
        {
            get { return _coordinatesValueLabel != null ? _coordinatesValueLabel.text : string.Empty; }
            set
            {
                if (_coordinatesValueLabel != null) _coordinatesValueLabel.text = value;
            }
        }

        public string DateText
        {
            get { return _dateLabel != null ? _dateLabel.text : string.Empty; }
            set
            {
                if (_dateLabel != null)
                {
                    _dateLabel.text = value;
                }
            }
        }

        public string TimeText
        {
            get { return _timeLabel != null ? _timeLabel.text : string.Empty; }
            set
            {
                if (_timeLabel != null)
                {
                    _timeLabel.text = value;
                }
            }
        }
        #endregion

        #region Rewards
        public string RewardsText
        {
            get { return _rewardLabel != null ? _rewardLabel.text : string.Empty; }
            set
            {
                if (_rewardLabel != null)
                {
                    _rewardLabel.text = value;
                }
            }
        }
        /// <summary>
        /// Toggles only the _rewardTitle object. The reward items under _rewardsContainer are shown
        /// or hidden by SetRewards itself.
        /// </summary>
        public bool RewardsContainerEnable
        {
            get { return _rewardTitle != null ? _rewardTitle.activeSelf : false; }
            set { if (_rewardTitle != null) _rewardTitle.SetActive(value); }
        }
        #endregion

        #region Attack Defence
        #region LeftArrackDefenceData
        /// <summary>
        /// Set-only; passes the entity to the fixed left view's SetData. The right-side property
        /// below does the same for the right view.
        /// </summary>
        public ReportPlayerEntity LeftAttackDefenceData
        {
            set
            {
                if (_leftAttackDefenceContainer != null)
                    _leftAttackDefenceContainer.SetData(value);
            }
        }
        #endregion

        #region RightArrackDefenceData
        public ReportPlayerEntity RightAttackDefenceData
        {
            set
            {
                if (_rightAttackDefenceContainer != null)
                    _rightAttackDefenceContainer.SetData(value);
            }
        }
        #endregion
        #endregion

        #region Heroes
        public ReportHeroEntity LeftHeroData
        {
            set
            {
                if (_leftHero != null)
                    _leftHero.SetData(value);
            }
        }

        public ReportHeroEntity RightHeroData
        {
            set
            {
                if (_rightHero != null)
                    _rightHero.SetData(value);
            }
        }

        /// <summary>
        /// Shows or hides the whole GameObject of the hero view, not just its content.
        /// </summary>
        public bool LeftSideHeroContainerEnable
        {
            get { return _leftHero != null ? _leftHero.gameObject.activeSelf : false; }
            set { if (_leftHero != null) _leftHero.gameObject.SetActive(value); }
        }

        public bool RightSideHeroContainerEnable
        {
            get { return _rightHero != null ? _rightHero.gameObject.activeSelf : false; }
            set { if (_rightHero != null) _rightHero.gameObject.SetActive(value); }
        }
        #endregion

        #region Units
        public bool YourTroopsLostContainerEnable
        {
            get { return _yourTroopsLostContainer != null ? _yourTroopsLostContainer.activeSelf : false; }
            set { if (_yourTroopsLostContainer != null) _yourTroopsLostContainer.SetActive(value); }
        }

        public bool EnemyTroopsLostContainerEnable
        {
            get { return _enemyTroopsLostContainer != null ? _enemyTroopsLostContainer.activeSelf : false; }
            set { if (_enemyTroopsLostContainer != null) _enemyTroopsLostContainer.SetActive(value); }
        }

        #region Troops Container Enable
        public bool YourTroopsLostInfoEnable
        {
            get { return _yourTroopsLostInfoContainer != null ? _yourTroopsLostInfoContainer.activeSelf : false; }
            set { if (_yourTroopsLostInfoContainer != null) _yourTroopsLostInfoContainer.SetActive(value);
            }
        }

        public bool EnemyTroopsLostInfoEnable
        {
            get { return _enemyTroopsLostInfoContainer != null ? _enemyTroopsLostInfoContainer.activeSelf : false; }
            set { if (_enemyTroopsLostInfoContainer != null) _enemyTroopsLostInfoContainer.SetActive(value); }
        }
        #endregion

        #region Troops Label
        public string YourTroopsLostText
        {
            get
            {
                return _yourTroopsLostLabel != null ? _yourTroopsLostLabel.text
                    : string.Empty;
            }
            set { if (_yourTroopsLostLabel != null) { _yourTroopsLostLabel.text = value; } }
        }

        public string EnemyTroopsLostText
        {
            get
            {
                return _enemyTroopsLostLabel != null ? _enemyTroopsLostLabel.text
                    : string.Empty;
            }
            set { if (_enemyTroopsLostLabel != null) { _enemyTroopsLostLabel.text = value; } }
        }

        public string YourNoTroopsLostText
        {
            get
            {
                return _yourNoTroopsLostLabel != null
                    ? _yourNoTroopsLostLabel.text
                    : string.Empty;
            }
            set { if (_yourNoTroopsLostLabel != null) { _yourNoTroopsLostLabel.text = value; } }
        }

        public string EnemyNoTroopsLostText
        {
            get
            {
                return _enemyNoTroopsLostLabel != null
                    ? _enemyNoTroopsLostLabel.text
                    : string.Empty;
            }
            set { if (_enemyNoTroopsLostLabel != null) { _enemyNoTroopsLostLabel.text = value; } }
        }
        #endregion

        #region Troops Container Empty Status
        /// <summary>
        /// Toggles _yourBonusesInfoContainer. SetData feeds every Left data field into a "your"
        /// widget and every Right field into an "enemy" widget.
        /// </summary>
        public bool LeftBonusesInfoEnable
        {
            get
            {
                return _yourBonusesInfoContainer != null
                    ? _yourBonusesInfoContainer.activeSelf
                    : false;
            }
            set { if (_yourBonusesInfoContainer != null) _yourBonusesInfoContainer.SetActive(value); }
        }
        public bool RightBonusesInfoEnable
        {
            get
            {
                return _enemyBonusesInfoContainer != null ? _enemyBonusesInfoContainer.activeSelf
                    : false;
            }
            set { if (_enemyBonusesInfoContainer != null) _enemyBonusesInfoContainer.SetActive(value); }
        }

        public bool YourNoTroopsLostContainerEnable
        {
            get
            {
                return _yourNoTroopsLostContainer != null ? _yourNoTroopsLostContainer.activeSelf
                    : false;
            }
            set { if (_yourNoTroopsLostContainer != null) _yourNoTroopsLostContainer.SetActive(value); }
        }

        public bool EnemyNoTroopsLostContainerEnable
        {
            get
            {
                return _enemyNoTroopsLostContainer != null
                    ? _enemyNoTroopsLostContainer.activeSelf
                    : false;
            }
            set { if (_enemyNoTroopsLostContainer != null) _enemyNoTroopsLostContainer.SetActive(value); }
        }
        #endregion

        #region Troops Progress Container Enable
        public bool YourTroopsLostProgressContainerEnable
        {
            get
            {
                return _yourTroopsLostProgressContainer != null ? _yourTroopsLostProgressContainer.activeSelf
                    : false;
            }
            set { if (_yourTroopsLostProgressContainer != null) _yourTroopsLostProgressContainer.SetActive(value); }
        }
        public bool EnemyTroopsLostProgressContainerEnable
        {
            get
            {
                return _enemyTroopsLostProgressContainer != null
                    ? _enemyTroopsLostProgressContainer.activeSelf
                    : false;
            }
            set { if (_enemyTroopsLostProgressContainer != null) _enemyTroopsLostProgressContainer.SetActive(value); }
        }
        #endregion
        #endregion

        #region Bonuses
        public bool YourBonusesEnable
        {
            get
            {
                return _yourBonusesBlock != null ? _yourBonusesBlock.activeSelf
                    : false;
            }
            set { if (_yourBonusesBlock != null) _yourBonusesBlock.SetActive(value); }
        }
        public bool EnemyBonusesEnable
        {
            get
            {
                return _enemyBonusesBlock != null ? _enemyBonusesBlock.activeSelf
                    : false;
            }
            set { if (_enemyBonusesBlock != null) _enemyBonusesBlock.SetActive(value); }
        }
        #endregion

        #region Players
        /// <summary>
        /// Toggles the GameObject that carries the players layout group, which shows or hides all
        /// of its rows at once.
        /// </summary>
        public bool YourPlayersContainerEnable
        {
            get
            {
                return _yourPlayersContainer != null
                    ? _yourPlayersContainer.gameObject.activeSelf
                    : false;
            }
            set
            {
                if (_yourPlayersContainer != null)
                    _yourPlayersContainer.gameObject.SetActive(value);
            }
        }

        public bool EnemyPlayersContainerEnable
        {
            get
            {
                return _enemyPlayersContainer != null
                    ? _enemyPlayersContainer.gameObject.activeSelf
                    : false;
            }
            set
            {
                if (_enemyPlayersContainer != null)
                    _enemyPlayersContainer.gameObject.SetActive(value);
            }
        }
        #endregion

        #region Bonuses
        public string YourBonusesLabel
        {
            get { return _yourBonusesLabel != null ? _yourBonusesLabel.text : string.Empty; }
            set
            {
                if (_yourBonusesLabel != null)
                {
                    _yourBonusesLabel.text = value;
                }
            }
        }
        public string EnemyBonusesLabel
        {
            get { return _enemyBonusesLabel != null ? _enemyBonusesLabel.text : string.Empty; }
            set
            {
                if (_enemyBonusesLabel != null)
                {
                    _enemyBonusesLabel.text = value;
                }
            }
        }
        public string YourNoBonusesText
        {
            get { return _yourNoBonusesLabel != null ? _yourNoBonusesLabel.text : string.Empty; }
            set
            {
                if (_yourNoBonusesLabel != null)
                {
                    _yourNoBonusesLabel.text = value;
                }
            }
        }
        public string EnemyNoBonusesText
        {
            get { return _enemyNoBonusesLabel != null ? _enemyNoBonusesLabel.text : string.Empty; }
            set
            {
                if (_enemyNoBonusesLabel != null)
                {
                    _enemyNoBonusesLabel.text = value;
                }
            }
        }
        public bool YourNoBonusesContainerEnable
        {
            get
            {
                return _yourNoBonusesContainer != null ? _yourNoBonusesContainer.activeSelf
                    : false;
            }
            set { if (_yourNoBonusesContainer != null) _yourNoBonusesContainer.SetActive(value); }
        }
        public bool EnemyNoBonusesContainerEnable
        {
            get
            {
                return _enemyNoBonusesContainer != null ? _enemyNoBonusesContainer.activeSelf
                    : false;
            }
            set { if (_enemyNoBonusesContainer != null) _enemyNoBonusesContainer.SetActive(value); }
        }
        #endregion

        #region Bottom
        public string FullReportButtonText
        {
            get
            {
                return _fullReportButtonText != null ? _fullReportButtonText.text
                    : string.Empty;
            }
            set
            {
                if (_fullReportButtonText != null)
                {
                    _fullReportButtonText.text = value;
                }
            }
        }
        /// <summary>
        /// Hides or shows the whole button GameObject, which includes its label child.
        /// </summary>
        public bool FullReportButtonEnable
        {
            get
            {
                return _fullReportButton != null
                    ? _fullReportButton.gameObject.activeSelf
                    : false;
            }
            set
            {
                if (_fullReportButton != null)
                    _fullReportButton.gameObject.SetActive(value);
            }
        }

        public string RepeatButtonText
        {
            get
            {
                return _repeatButtonText != null ? _repeatButtonText.text
                    : string.Empty;
            }
            set
            {
                if (_repeatButtonText != null)
                {
                    _repeatButtonText.text = value;
                }
            }
        }
        public bool RepeatButtonEnable
        {
            get
            {
                return _repeatButton != null
                    ? _repeatButton.gameObject.activeSelf
                    : false;
            }
            set
            {
                if (_repeatButton != null)
                    _repeatButton.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// The arrow properties toggle the button GameObjects; their clicks reach OnLeftArrowClick
        /// and OnRightArrowClick only while the view is enabled.
        /// </summary>
        public bool RightArrowEnable
        {
            get
            {
                return _rightArrow != null ? _rightArrow.gameObject.activeSelf
                    : false;
            }
            set
            {
                if (_rightArrow != null)
                    _rightArrow.gameObject.SetActive(value);
            }
        }

        public bool LeftArrowEnable
        {
            get { return _leftArrow != null ? _leftArrow.gameObject.activeSelf : false; }
            set { if (_leftArrow != null) _leftArrow.gameObject.SetActive(value); }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Lays out rewards in a two-column grid with hand-computed coordinates. It reuses the
        /// ReportRewardView children already under the container and creates more from the prefab
        /// when needed. All work happens before the single yield, so under StartCoroutine the grid
        /// is complete when StartCoroutine returns, and the yielded value is the list of views.
        /// </summary>
        public IEnumerator SetRewards(List<ReportRewardEntity> data)
        {
            // Passing true includes inactive children, so items hidden by an earlier call are
            // found and reused. The array keeps the original set, while the list grows with new
            // instances.
            var allChildrenArray = _rewardsContainer.GetComponentsInChildren<ReportRewardView>(true);
            var children = new List<ReportRewardView>(allChildrenArray);
            // The container height is collapsed to 0 here and set to the computed total after the
            // loop.
            SetMinHeight(_rewardsContainer, 0);

            var rewardWidth = 0;
            var rowNumber = 0;
            var columnNumber = 0;

            // The shift halves the gap; for non-negative values this is the same as integer
            // division by 2.
            var halfXOffset = _rewardXOffset >> 1;
            var halfContainerWidth = 0;
            var rectTransform = _rewardsContainer.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                var containerWidth = (int)Math.Abs(rectTransform.rect.width);
                // Example: a width of 600, a side offset of 20 and an x gap of 10 give (560 >> 1)
                // - 5 = 275 per cell and a halfContainerWidth of 300. Without a RectTransform,
                // both values stay 0.
                rewardWidth = ((containerWidth - (_rewardSideOffset * 2)) >> 1) - halfXOffset;
                halfContainerWidth = containerWidth >> 1;
            }
            // This computes ceiling(count / 2), stored in columnCount, which counts grid lines.
            // For example, 5 rewards give 2 + 1 = 3 lines.
            var remainderOfTheDivision = data.Count % 2;
            var columnCount = data.Count / 2;
            if (remainderOfTheDivision > 0)
            {
                columnCount++;
            }
            // Example: a cell height of 80, a y gap of 10, a bottom offset of 15 and three lines
            // give 240 + 30 + 30 = 300.
            var totalHeight = _rewardHeight * columnCount + _rewardYOffset * columnCount + _rewardBottomOffset * 2;
            var index = 0;
            var count = (data?.Count ?? 0);
            for (; index < count; index++)
            {
                // index is below count, so this equals data[index]. It is null only when the list
                // itself holds a null entry.
                var entity = data?.ElementAtOrDefault(index);

                // When the pool runs out, a new prefab instance is parented with
                // worldPositionStays false, so it keeps its prefab-local layout. An existing item
                // is disposed before it receives new data.
                if (children.Count <= index)
                {
                    var requirementItem = Instantiate(_rewardPrefab);
                    if (requirementItem != null)
                    {
                        var itemResource = requirementItem.GetComponent<ReportRewardView>();
                        if (itemResource != null)
                        {
                            itemResource.transform.SetParent(_rewardsContainer.transform, false);
                            children.Add(itemResource);
                        }
                        else
                        {
                            Log.Exception(new NullReferenceException(
                                "[ReportRewardView][SetResource] Error create prefab"));
                        }
                    }
                }
                else
                    children[index].Dispose();

                // A null entry is logged and skipped, but its slot still counts in index and keeps
                // a hidden pool item. The grid position is not advanced for it, so the next reward
                // takes its place.
                if (entity == null)
                {
                    Log.Exception(new NullReferenceException("entity == null"));
                    if (index < children.Count)
                        children[index].gameObject.SetActive(false);
                    continue;
                }

                // rowNumber is the column within a line (0 or 1) and columnNumber is the line.
                // Subtracting half the width makes 0 the container's horizontal middle. With the
                // numbers above, column 0 gets x = 20 - 300 = -280 and column 1 gets x = 20 + 275
                // + 10 - 300 = 5.
                var offsetX = _rewardSideOffset + rewardWidth * rowNumber + _rewardXOffset * rowNumber;
                var x = offsetX - halfContainerWidth;
                var offsetY = _rewardHeight * columnNumber + _rewardYOffset * columnNumber;
                var y = totalHeight - _rewardTopOffset - offsetY;

                children[index].gameObject.SetActive(true);
                children[index].SetData(data[index]);
                children[index].transform.localPosition = new Vector3(x, y, 0);
                var childTransform = children[index].GetComponent<RectTransform>();
                if (childTransform != null)
                {
                    // Only the width is set, relative to the current anchors; the height stays as
                    // the prefab defines it.
                    childTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rewardWidth);
                }
                rowNumber++;

                // After two items, the layout moves to the next line. This does not happen after
                // the last item, so columnNumber ends on the last used line.
                if (rowNumber == 2 && index != (count - 1))
                {
                    rowNumber = 0;
                    columnNumber++;
                }
            }
            var layoutElement = _rewardsContainer.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                Debug.Log("layoutElement");
            }
            // The height depends only on data.Count, so a null entry that was skipped still
            // reserves space at the bottom.
            SetMinHeight(_rewardsContainer, totalHeight);

            // index now equals count, so this loop covers only the original children past the used
            // ones. Each is cleared, moved to the origin and hidden. With 6 pooled items and 4
            // rewards, items 4 and 5 are hidden. New instances are created only once the original
            // array is used up, so they never reach this loop.
            for (; index < allChildrenArray.Length; index++)
            {
                var child = allChildrenArray[index];
                child.Dispose();
                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);
            }
            yield return children;
        }

        /// <summary>
        /// Lays out lost units in a grid of _troopsInRow cells per line, centred around x = 0 and
        /// stepping down from _troopsYPosition. It uses the same reuse/create/hide pooling as
        /// SetRewards and finishes before its single yield.
        /// </summary>
        private IEnumerator SetUnitsData(GameObject container, List<ReportUnitEntity> data)
        {
            var allChildrenArray = container.GetComponentsInChildren<ReportUnitView>(true);
            var children = new List<ReportUnitView>(allChildrenArray);

            var index = 0;
            var rowNumber = 0;
            var columnNumber = 0;

            // Full line width: three cells 100 wide with an offset of 10 give 300 + 20 = 320.
            // offsetX is half of that, 160.
            var rowWidth = (_troopsWidth * _troopsInRow) + (_troopsOffset * (_troopsInRow - 1));

            // Half a cell width. It is added to every x below and also subtracted in totalHeight.
            var startXOffset = _troopsWidth >> 1;
            var offsetX = rowWidth >> 1;
            var notEnoughItemsOffset = 0;

            // Number of lines is ceiling(count / _troopsInRow). For example, 7 units in lines of 3
            // give 2 + 1 = 3.
            var remainderOfTheDivision = data.Count % _troopsInRow;
            var columnCount = data.Count / _troopsInRow;
            if (remainderOfTheDivision > 0)
            {
                columnCount++;
            }
            // Example: _troopsYPosition of -60, a cell width of 100 (so half is 50), a height of
            // 100, an offset of 10, 2 lines and a bottom offset of 20 give 60 - 50 + 200 + 20 + 20
            // = 250. With no units, only 60 - 50 + 20 remains.
            var totalHeight = Math.Abs(_troopsYPosition) - startXOffset + _troopsHeight * columnCount + _troopsOffset * columnCount + _troopsBottomOffset;

            var count = (data?.Count ?? 0);
            // When every unit fits in less than one line, the line is shifted right by half the
            // width of the missing cells so it stays centred. For example, 1 unit of 3 gives (100
            // + 10) * 2 >> 1 = 110. Partial later lines get no shift.
            if (count < _troopsInRow)
            {
                var differenceNumberOfItems = _troopsInRow - count;
                var widthOfTheMissingItems = _troopsWidth * differenceNumberOfItems + _troopsOffset * differenceNumberOfItems;
                notEnoughItemsOffset = widthOfTheMissingItems >> 1;
            }

            for (; index < count; index++)
            {
                // Same pooling as SetRewards. An instance lacking ReportUnitView is logged and the
                // slot is skipped with continue.
                if (children.Count <= index)
                {
                    var instance = Instantiate(_lostUnitPrefab);
                    if (instance != null)
                    {
                        var view = instance.GetComponent<ReportUnitView>();
                        if (view != null)
                        {
                            view.transform.SetParent(container.transform, false);
                            children.Add(view);
                        }
                        else
                        {
                            Log.Exception(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                    children[index].Dispose();

                // With 3 per line, a width of 100 and an offset of 10 (offsetX 160), a full line
                // gets x = -110, 0, 110. A lone unit gets 50 + 110 - 160 = 0.
                var x = startXOffset + notEnoughItemsOffset + (_troopsWidth * rowNumber) + (_troopsOffset * rowNumber) - offsetX;
                // Each line steps down by height plus offset. With -60, 100 and 10, the lines sit
                // at -60, -170 and -280.
                var y = _troopsYPosition - (_troopsHeight * columnNumber + _troopsOffset * columnNumber);

                children[index].gameObject.SetActive(true);
                children[index].SetData(data[index]);
                children[index].transform.localPosition = new Vector3(x, y, 0);
                children[index].gameObject.SetActive(true);
                rowNumber++;

                // Moves to the next line after _troopsInRow cells. As in SetRewards, it does not
                // do so after the last unit.
                if (rowNumber == _troopsInRow && index != (count - 1))
                {
                    rowNumber = 0;
                    columnNumber++;
                }
            }

            // The container height is set even when the list is empty, using the formula above
            // with zero lines.
            SetMinHeight(container, totalHeight);

            // Hides the leftover original cells exactly as SetRewards does.
            for (; index < allChildrenArray.Length; index++)
            {
                var child = allChildrenArray[index];
                child.Dispose();
                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);
            }

            yield return children;
        }

        /// <summary>
        /// Fills pooled ReportPlayerView rows in order and leaves positioning to the
        /// VerticalLayoutGroup. data.Count is read directly, so the list must be non-null.
        /// </summary>
        private IEnumerator SetPlayersData(VerticalLayoutGroup container, List<ReportPlayerEntity> data)
        {
            var allChildrenArray = container.GetComponentsInChildren<ReportPlayerView>(true);
            var children = new List<ReportPlayerView>(allChildrenArray);
            var index = 0;

            for (; index < data.Count; index++)
            {
                if (children.Count <= index)
                {
                    var instance = Instantiate(_playerPrefab);
                    if (instance != null)
                    {
                        var view = instance.GetComponent<ReportPlayerView>();
                        if (view != null)
                        {
                            view.transform.SetParent(container.transform, false);
                            children.Add(view);
                        }
                        else
                        {
                            Log.Exception(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                    children[index].Dispose();
                children[index].gameObject.SetActive(true);
                children[index].SetData(data[index]);
                // Each shown row forwards its info and coordinates clicks to the same handlers as
                // the two fixed attack/defence views, and from there to this view's events.
                children[index].OnInfoClick += OnOnInfoClick;
                children[index].OnCoordinatesClick += OnPlayerCoordinatesClickHandler;
            }
            // Leftover rows are disposed and hidden. The localPosition reset matches the other
            // builders, even though this container's layout group positions its children.
            for (; index < allChildrenArray.Length; index++)
            {
                var child = allChildrenArray[index];
                child.Dispose();
                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);
            }

            yield return children;
        }

        /// <summary>
        /// The same pooling as SetPlayersData, for ReportBonusView items, with no events hooked;
        /// the list must be non-null.
        /// </summary>
        private IEnumerator SetBonusesData(VerticalLayoutGroup container, List<ReportBonusEntity> data)
        {
            var allChildrenArray = container.GetComponentsInChildren<ReportBonusView>(true);
            var children = new List<ReportBonusView>(allChildrenArray);
            var index = 0;

            for (; index < data.Count; index++)
            {
                if (children.Count <= index)
                {
                    var instance = Instantiate(_bonusPrefab);
                    if (instance != null)
                    {
                        var view = instance.GetComponent<ReportBonusView>();
                        if (view != null)
                        {
                            view.transform.SetParent(container.transform, false);
                            children.Add(view);
                        }
                        else
                        {
                            Log.Exception(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                    children[index].Dispose();
                children[index].gameObject.SetActive(true);
                children[index].SetData(data[index]);
            }
            for (; index < allChildrenArray.Length; index++)
            {
                var child = allChildrenArray[index];
                child.Dispose();
                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);
            }

            yield return children;
        }

        /// <summary>
        /// Each of these wrappers picks the container for one side. StartCoroutine runs the builder
        /// up to its first yield at once, so the items are placed before the wrapper returns. Unity
        /// cannot start a coroutine on an inactive object, so the view must be active.
        /// </summary>
        private void SetYourPlayersData(List<ReportPlayerEntity> data)
        {
            StartCoroutine(SetPlayersData(_yourPlayersContainer, data));
        }

        private void SetEnemyPlayersData(List<ReportPlayerEntity> data)
        {
            StartCoroutine(SetPlayersData(_enemyPlayersContainer, data));
        }

        private void SetYourUnitsData(List<ReportUnitEntity> data)
        {
            StartCoroutine(SetUnitsData(_yourTroopsLostContainer, data));
        }

        private void SetEnemyUnitsData(List<ReportUnitEntity> data)
        {
            StartCoroutine(SetUnitsData(_enemyTroopsLostContainer, data));
        }

        private void SetYourBonusesData(List<ReportBonusEntity> data)
        {
            StartCoroutine(SetBonusesData(_yourBonusesContainer, data));
        }

        private void SetEnemyBonusesData(List<ReportBonusEntity> data)
        {
            StartCoroutine(SetBonusesData(_enemyBonusesContainer, data));
        }

        /// <summary>
        /// The range is written before the value because Slider clamps value into its current
        /// range. Setting 300 while the old range was 0 to 1 would clamp it to 1, even if the new
        /// maximum were 500. The label is set independently.
        /// </summary>
        public void SetYourLostTroopsProgress(float min, float max, float value, string text)
        {
            if (_yourTroopsLostProgressSlider != null)
            {
                _yourTroopsLostProgressSlider.minValue = min;
                _yourTroopsLostProgressSlider.maxValue = max;
                _yourTroopsLostProgressSlider.value = value;
            }

            if (_yourTroopsLostProgressLabel != null)
            {
                _yourTroopsLostProgressLabel.text = text;
            }
        }
        /// <summary>
        /// Same ordering as the "your" side: range first, then the value.
        /// </summary>
        public void SetEnemyLostTroopsProgress(float min, float max, float value, string text)
        {
            if (_enemyTroopsLostProgressSlider != null)
            {
                _enemyTroopsLostProgressSlider.minValue = min;
                _enemyTroopsLostProgressSlider.maxValue = max;
                _enemyTroopsLostProgressSlider.value = value;
            }

            if (_enemyTroopsLostProgressLabel != null)
            {
                _enemyTroopsLostProgressLabel.text = text;
            }
        }

        /// <summary>
        /// Builds the report in a fixed order: top info, rewards, attack/defence, units, players,
        /// hero, bonuses, and the bottom panel. When run by StartCoroutine, each yielded string
        /// lets a frame pass before the next section; nothing in this class reads the strings. The
        /// builders started inside finish synchronously within their own section.
        /// </summary>
        public IEnumerator SetData(ReportAttackDefensePVPEntity data)
        {
            // Clearing the minHeights first means the later SetMinHeight calls and layout groups
            // start from zero rather than from the previous report's sizes.
            foreach (var resetItem in _resetLayoutElements)
            {
                resetItem.minHeight = 0;
            }

            #region Top Info
            WinDefeatText = data.WinDefeatText;
            Banner = data.Banner;
            LocationTitleText = data.LocationTitleText;
            LocationValueText = data.LocationValueText;
            CoordinatesTitleText = data.CoordinatesTitleText;
            CoordinatesValueLabel = data.CoordinatesValueLabel;
            DateText = data.DateText;
            TimeText = data.TimeText;
            yield return "set top info";
            #endregion

            #region Rewards
            RewardsText = data.RewardsText;
            RewardsContainerEnable = data.RewardsContainerEnable;
            // SetRewards has no yield before its end, so the reward grid and container height are
            // final before "set rewards" is yielded.
            StartCoroutine(SetRewards(data.Rewards));
            yield return "set rewards";
            #endregion

            #region Attack Defence
            LeftAttackDefenceData = data.LeftAttackDefenceData;
            RightAttackDefenceData = data.RightAttackDefenceData;
            yield return "set attack / defence";
            #endregion

            #region Units
            YourTroopsLostText = data.LeftTroopsText;
            EnemyTroopsLostText = data.RightTroopsText;
            YourNoTroopsLostText = data.LeftNoTroopsText;
            EnemyNoTroopsLostText = data.RightNoTroopsText;

            // The left and right progress bars each take their own range, value and label from the
            // entity.
            SetYourLostTroopsProgress(data.LeftTroopsMinValue, data.LeftTroopsMaxValue,
                data.LeftTroopsCurrentValue, data.LeftTroopsTextValue);
            SetEnemyLostTroopsProgress(data.RightTroopsMinValue, data.RightTroopsMaxValue,
                data.RightTroopsCurrentValue, data.RightTroopsTextValue);

            // The info container and the empty container for each side come from separate flags;
            // nothing here keeps them mutually exclusive.
            YourTroopsLostInfoEnable = data.LeftTroopsInfoEnable;
            EnemyTroopsLostInfoEnable = data.RightTroopsInfoEnable;
            YourNoTroopsLostContainerEnable = data.LeftTroopsEmptyEnable;
            EnemyNoTroopsLostContainerEnable = data.RightTroopsEmptyEnable;

            // Units are placed after their labels and containers are toggled. This runs under
            // StartCoroutine, so the view must be active at this point.
            SetYourUnitsData(data.LeftSideUnits);
            SetEnemyUnitsData(data.RightSideUnits);
            yield return "set units";
            #endregion

            #region Players
            // The player containers are toggled before their rows are rebuilt. Rows are filled
            // even when a container is turned off.
            YourPlayersContainerEnable = data.LeftPlayersEnable;
            EnemyPlayersContainerEnable = data.RightPlayersEnable;

            SetYourPlayersData(data.LeftSidePlayers);
            SetEnemyPlayersData(data.RightSidePlayers);
            yield return "set players";
            #endregion

            #region Hero
            LeftSideHeroContainerEnable = data.LeftHeroEnable;
            RightSideHeroContainerEnable = data.RightHeroEnable;

            // The hero views receive data after their visibility is set, so a hidden hero view
            // still has its data replaced.
            LeftHeroData = data.LeftHeroData;
            RightHeroData = data.RightHeroData;
            yield return "set hero";
            #endregion

            #region Bonuses
            YourBonusesEnable = data.LeftBonusesEnable;
            EnemyBonusesEnable = data.RightBonusesEnable;

            YourBonusesLabel = data.LeftBonusesLabel;
            EnemyBonusesLabel = data.RightBonusesLabel;
            YourNoBonusesText = data.LeftNoBonusesText;
            EnemyNoBonusesText = data.RightNoBonusesText;

            LeftBonusesInfoEnable = data.LeftBonusesInfoEnable;
            RightBonusesInfoEnable = data.RightBonusesInfoEnable;
            YourNoBonusesContainerEnable = data.LeftBonusesEmptyEnable;
            EnemyNoBonusesContainerEnable = data.RightBonusesEmptyEnable;

            // Bonus rows are rebuilt last within this section, after every label and toggle for
            // both sides is written.
            SetYourBonusesData(data.LeftBonuses);
            SetEnemyBonusesData(data.RightBonuses);
            yield return "set bonuses";
            #endregion

            #region Bottom
            // The bottom panel is written without a yield of its own; it appears in the same frame
            // as the final marker.
            FullReportButtonText = data.FullReportButtonText;
            FullReportButtonEnable = data.FullReportButtonEnable;
            RepeatButtonEnable = data.RepeatButtonEnable;
            RepeatButtonText = data.RepeatButtonText;

            RightArrowEnable = data.RightArrowEnable;
            LeftArrowEnable = data.LeftArrowEnable;
            #endregion

            yield return "all elements is build";
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Writes the height to both the LayoutElement, which a parent layout reads as a minimum,
        /// and the RectTransform's own vertical size. A missing component is skipped, and height 0
        /// collapses the container.
        /// </summary>
        private void SetMinHeight(GameObject container, int height)
        {
            var layoutElement = container.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.minHeight = height;
            }

            var rectTransform = container.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Each private handler forwards its call, with the same argument if any, to the matching
        /// OneListener, which reaches the subscribers of the public event.
        /// </summary>
        private void OnCoordinatesClickHandler()
        {
            _onCoordinatesClick.Invoke();
        }

        private void OnPlayerCoordinatesClickHandler(int value)
        {
            _onPlayerCoordinatesClick.Invoke(value);
        }

        private void OnLeftArrowClickHandler()
        {
            _onLeftArrow.Invoke();
        }

        private void OnRightArrowClickHandler()
        {
            _onRightArrow.Invoke();
        }

        private void OnRepeatClickHandler()
        {
            _onRepeatClick.Invoke();
        }

        private void OnFullReportClickHandler()
        {
            _onFullReportClick.Invoke();
        }

        /// <summary>
        /// Receives ids from the two fixed attack/defence views and from every player row hooked in
        /// SetPlayersData.
        /// </summary>
        private void OnOnInfoClick(int id)
        {
            _playerInfoClick.Invoke(id);
        }

        /// <summary>
        /// Called by either hero view; the owner id is passed on unchanged to OnHeroAvatarClick
        /// subscribers.
        /// </summary>
        private void HeroOnAvatarClick(int ownerId)
        {
            _heroAvatarClick.Invoke(ownerId);
        }
        #endregion
    }
}
