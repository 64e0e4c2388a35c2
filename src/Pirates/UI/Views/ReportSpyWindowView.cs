/*
 * Fills a report window in Unity UI from a ReportSpyEntity and turns the window's clicks into
 * public events. The SetData coroutine copies the entity's texts, toggles and sub-entities into
 * serialized child widgets in stages, one stage per yielded frame. Rewards, lost units, side unit
 * lists and bonuses are drawn from pools of child views under their containers: existing children
 * are reused, missing ones are created from prefabs, and surplus ones are disposed and hidden.
 * Rewards and lost units are placed by hand on grids computed from inspector offsets, while side
 * units and bonuses are placed by vertical layout groups. Button and child-view handlers are
 * hooked up in OnEnable and removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Pirates.Components;
using Pirates.UI.Entity;

using MVC;

namespace Pirates.UI.Views
{
	/// <summary>
	/// A Unity view whose properties are null-tolerant wrappers over inspector references; Dispose
	/// clears its text fields so the window can be filled again.
	/// </summary>
	public class ReportSpyWindowView : BaseWindowView, System.IDisposable
	{
		/// <summary>
		/// _mainContainer and _bottomContainer are shown and hidden together, always opposite to
		/// _preloader, by the Preloader property.
		/// </summary>
		[SerializeField]
		[Header("MAIN CONTAINERS")]
		private GameObject _mainContainer;

		[SerializeField]
		private GameObject _bottomContainer;
		
		[SerializeField]
		private GameObject _preloader;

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

		/// <summary>
		/// Clicks on this button reach OnCoordinatesClick through onCoordinatesClickHandler while
		/// the view is enabled.
		/// </summary>
		[SerializeField]
		private Button _coordinatesButton;


		[SerializeField]
		private Text _dateLabel;

		[SerializeField]
		private Text _timeLabel;
		
		/// <summary>
		/// The ReportRewardView children of _rewardsContainer form the reward pool that SetRewards
		/// reuses. The container's width decides each reward's width, and its height is set to the
		/// computed total.
		/// </summary>
		[SerializeField]
		[Header("REWARDS")]
		private GameObject _rewardsContainer;

		[SerializeField]
		private GameObject _rewardPrefab;

		[SerializeField]
		private Text _rewardLabel;

		[SerializeField]
		private GameObject _rewardTitle;

		/// <summary>
		/// Reward grid settings, in local units: _rewardHeight is one cell's height, _rewardXOffset
		/// the gap between the two columns, _rewardYOffset the gap between rows, _rewardSideOffset
		/// the margin on each side, _rewardTopOffset moves every cell down from the total height,
		/// and _rewardBottomOffset is added twice to the total height.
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
		
		[SerializeField]
		[Header("HERO")]
		private ReportHeroView _mainHero;

		[SerializeField]
		[Header("UNITS")]
		private Text _troopsLostLabel;

		[SerializeField]
		private Text _noTroopsLostLabel;

		[SerializeField]
		private GameObject _noTroopsLostContainer;

		/// <summary>
		/// _lostUnitsContainer holds the pooled ReportUnitView children that SetUnitsData positions
		/// by hand, and it gets the computed height.
		/// </summary>
		[SerializeField]
		private GameObject _lostUnitsContainer;

		[SerializeField]
		private GameObject _lostUnitsBlock;

		[SerializeField]
		private GameObject _lostUnitsTitleBlock;

		[SerializeField]
		private GameObject _lostUnitPrefab;

		/// <summary>
		/// Lost-unit grid settings: one cell's width and height, the y of the first row, the gap
		/// used both between cells and between rows, and extra height added below the last row.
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
		
		/// <summary>
		/// The number of cells in each row. SetUnitsData divides by it, so it must stay above zero.
		/// </summary>
		[SerializeField]
		private int _troopsInRow = 3;

		[SerializeField]
		[Header("ATTACK / DEFENCE")]
		private ReportPlayerView _leftAttackDefenceContainer;

		[SerializeField]
		private ReportPlayerView _rightAttackDefenceContainer;
		
		[Header("HEROS CONTAINERS")]
		[SerializeField]
		private ReportHeroView _leftHero;

		[SerializeField]
		private ReportHeroView _rightHero;
		
		[SerializeField]
		[Header("TROOPS CONTAINERS")]
		private Text _leftUnitsLabel;

		[SerializeField]
		private Text _rightUnitsLabel;

		[SerializeField]
		private Text _leftNoUnitsLabel;

		[SerializeField]
		private Text _rightNoUnitsLabel;

		/// <summary>
		/// These layout groups hold the ReportUnitListItemView children that SetSideUnitsData
		/// pools. The layout groups place the children; this class only fills them and shows or
		/// hides them.
		/// </summary>
		[SerializeField]
		private VerticalLayoutGroup _leftUnitsContainer;

		[SerializeField]
		private VerticalLayoutGroup _rightUnitsContainer;

		[SerializeField]
		private GameObject _leftNoUnitsContainer;

		[SerializeField]
		private GameObject _rightNoUnitsContainer;

		[SerializeField]
		private GameObject _unitsPrefab;

		[Header("BONUSES CONTAINERS")]
		[SerializeField]
		private GameObject _leftBonusesBlock;

		[SerializeField]
		private GameObject _rightBonusesBlock;

		[SerializeField]
		private Text _leftBonusesLabel;

		[SerializeField]
		private Text _rightBonusesLabel;

		[SerializeField]
		private Text _leftNoBonusesLabel;

		[SerializeField]
		private Text _rightNoBonusesLabel;

		[SerializeField]
		private GameObject _leftNoBonusesContainer;

		[SerializeField]
		private GameObject _rightNoBonusesContainer;

		/// <summary>
		/// Same arrangement for ReportBonusView children, which SetBonusesData pools.
		/// </summary>
		[SerializeField]
		private VerticalLayoutGroup _leftBonusesContainer;

		[SerializeField]
		private VerticalLayoutGroup _rightBonusesContainer;

		[SerializeField]
		private GameObject _bonusPrefab;

		[Header("BOTTOM PANEL")]
		[SerializeField]
		private Button _leftArrow;

		[SerializeField]
		private Button _rightArrow;

		[SerializeField]
		private Button _fullReportButton;

		[SerializeField]
		private Text _fullReportButtonText;

		/// <summary>
		/// This component is exposed read-only through the SolrilioComponent property; nothing else
		/// in this class uses it.
		/// </summary>
		[SerializeField]
		[Header("SIZE NORMALIZER COMPONENT")]
		private SolrilioComponent _solrilioComponent;

		/// <summary>
		/// SetData sets minHeight back to 0 on every LayoutElement here before anything else. The
		/// list must be assigned, because the loop runs over it without a null check.
		/// </summary>
		[SerializeField]
		private List<LayoutElement> _resetLayoutElements;

		/// <summary>
		/// Click events are kept in OneListener objects and exposed as custom add/remove events, so
		/// subscribers never touch the buttons themselves. The private handlers at the end of the
		/// class invoke them.
		/// </summary>
		private readonly OneListener _onLeftArrow = new OneListener();
		public event System.Action OnLeftArrowClick
		{
			add
			{
				_onLeftArrow.Add(value);
			}
			remove
			{
				_onLeftArrow.Remove(value);
			}
		}

		private readonly OneListener _onRightArrow = new OneListener();
		public event System.Action OnRightArrowClick
		{
			add
			{
				_onRightArrow.Add(value);
			}
			remove
			{
				_onRightArrow.Remove(value);
			}
		}

		private readonly OneListener _onFullReportClick = new OneListener();
		public event System.Action OnFullReportClick
		{
			add 
			{
				_onFullReportClick.Add(value);
			}
			remove
			{
				_onFullReportClick.Remove(value);
			}
		}

		/// <summary>
		/// Raised with the id reported by the info click of either attack/defence container. Left
		/// and right share one handler, so the id is the only thing that tells the two sides apart.
		/// </summary>
		private readonly OneListener<int> _playerInfoClick = new OneListener<int>();
		public event System.Action<int> OnPlayerInfoClick
		{
			add 
			{
				_playerInfoClick.Add(value);
			}
			remove
			{
				_playerInfoClick.Remove(value);
			}
		}

		private readonly OneListener _onCoordinatesClick = new OneListener();
		public event System.Action OnCoordinatesClick
		{
			add
			{
				_onCoordinatesClick.Add(value);
			}
			remove
			{
				_onCoordinatesClick.Remove(value);
			}
		}

		/// <summary>
		/// Both attack/defence containers also feed this event through a single shared handler.
		/// </summary>
		private readonly OneListener<int> _playerCoordinatesClick = new OneListener<int>();
		public event System.Action<int> OnPlayerCoordinatesClick
		{
			add 
			{
				_playerCoordinatesClick.Add(value);
			}
			remove
			{
				_playerCoordinatesClick.Remove(value);
			}
		}

		/// <summary>
		/// Both hero views' avatar clicks feed this event, passing the owner id that each view
		/// reports.
		/// </summary>
		private readonly OneListener<int> _heroAvatarClick = new OneListener<int>();
		public event System.Action<int> OnHeroAvatarClick
		{
			add
			{
				_heroAvatarClick.Add(value);
			}
			remove
			{
				_heroAvatarClick.Remove(value);
			}
		}

		/// <summary>
		/// Subscribes the handlers each time the object becomes active. Every reference is
		/// optional: a missing one just leaves its event silent. base.OnEnable runs last, after all
		/// the wiring.
		/// </summary>
		protected override void OnEnable()
		{
			if (_coordinatesButton != null)
			{
				_coordinatesButton.onClick.AddListener(onCoordinatesClickHandler);
			}

			if (_leftArrow != null)
			{
				_leftArrow.onClick.AddListener(onLeftArrowClickHandler);
			}

			if (_rightArrow != null)
			{
				_rightArrow.onClick.AddListener(onRightArrowClickHandler);
			}

			if (_fullReportButton != null)
			{
				_fullReportButton.onClick.AddListener(onFullReportClickHandler);
			}

			if (_leftAttackDefenceContainer != null)
			{
				_leftAttackDefenceContainer.OnInfoClick += onInfoClick;
				_leftAttackDefenceContainer.OnCoordinatesClick += onPlayerCoordinatesClick;
			}

			if (_rightAttackDefenceContainer != null)
			{
				_rightAttackDefenceContainer.OnInfoClick += onInfoClick;
				_rightAttackDefenceContainer.OnCoordinatesClick += onPlayerCoordinatesClick;
			}

			if (_leftHero != null)
			{
				_leftHero.OnAvatarClick += HeroOnAvatarClick;
			}

			if (_rightHero != null)
			{
				_rightHero.OnAvatarClick += HeroOnAvatarClick;
			}

			base.OnEnable();
		}

		/// <summary>
		/// Undoes OnEnable so that an inactive window raises no events. RemoveAllListeners drops
		/// every runtime listener on these buttons, including any added by other scripts. The
		/// child-view events, by contrast, are unsubscribed one handler at a time.
		/// </summary>
		protected override void OnDisable()
		{
			if (_coordinatesButton != null)
			{
				_coordinatesButton.onClick.RemoveAllListeners();
			}

			if (_leftArrow != null)
			{
				_leftArrow.onClick.RemoveAllListeners();
			}

			if (_rightArrow != null)
			{
				_rightArrow.onClick.RemoveAllListeners();
			}

			if (_fullReportButton != null)
			{
				_fullReportButton.onClick.RemoveAllListeners();
			}

			if (_leftAttackDefenceContainer != null)
			{
				_leftAttackDefenceContainer.OnInfoClick -= onInfoClick;
				_leftAttackDefenceContainer.OnCoordinatesClick -= onPlayerCoordinatesClick;
			}

			if (_rightAttackDefenceContainer != null)
			{
				_rightAttackDefenceContainer.OnInfoClick -= onInfoClick;
				_rightAttackDefenceContainer.OnCoordinatesClick -= onPlayerCoordinatesClick;
			}


			if (_leftHero != null)
			{
				_leftHero.OnAvatarClick -= HeroOnAvatarClick;
			}

			if (_rightHero != null)
			{
				_rightHero.OnAvatarClick -= HeroOnAvatarClick;
			}

			base.OnDisable();
		}

		public SolrilioComponent SolrilioComponent
		{
			get
			{
				return _solrilioComponent;
			}
		}

		/// <summary>
		/// Unlike the other properties, this one has no null checks, so all three objects must be
		/// assigned. Setting true shows only the preloader; setting false shows the main and bottom
		/// containers and hides the preloader. The getter reads the preloader's own active flag.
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

		/// <summary>
		/// Pattern shared by the properties below: when the serialized reference is unassigned, the
		/// getter returns an empty string, null or false and the setter does nothing. A layout that
		/// lacks a widget can still be filled.
		/// </summary>
		public string WinDefeatText
		{
			get
			{
				return _winDefeatLabel != null ? _winDefeatLabel.text : string.Empty;
			}
			set
			{
				if (_winDefeatLabel != null)
				{
					_winDefeatLabel.text = value;
				}
			}
		}

		/// <summary>
		/// The AsyncSprite is handed to the ImageOverride, and the getter returns whatever sprite
		/// the override currently holds.
		/// </summary>
		public AsyncSprite Banner
		{
			get
			{
				return _banner != null ? _banner.GetSprite() : null;
			}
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
			get
			{
				return _locationLabel != null ? _locationLabel.text : string.Empty;
			}
			set
			{
				if (_locationLabel != null)
				{
					_locationLabel.text = value;
				}
			}
		}

		public string LocationValueText
		{
			get
			{
				return _locationValueLabel != null ? _locationValueLabel.text : string.Empty;
			}
			set
			{
				if (_locationValueLabel != null)
				{
					_locationValueLabel.text = value;
				}
			}
		}
		public string CoordinatesTitleText
		{
			get
			{
				return _coordinatesLabel != null ? _coordinatesLabel.text : string.Empty;
			}
			set
			{
				if (_coordinatesLabel != null)
				{
					_coordinatesLabel.text = value;
				}
			}
		}
		public string CoordinatesValueLabel
		{
			get
			{
				return _coordinatesValueLabel != null ? _coordinatesValueLabel.text : string.Empty;
			}
			set
			{
				if (_coordinatesValueLabel != null)
				{
					_coordinatesValueLabel.text = value;
				}
			}
		}

		public string DateText
		{
			get
			{
				return _dateLabel != null ? _dateLabel.text : string.Empty;
			}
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
			get
			{
				return _timeLabel != null ? _timeLabel.text : string.Empty;
			}
			set
			{
				if (_timeLabel != null)
				{
					_timeLabel.text = value;
				}
			}
		}

		public string RewardsText
		{
			get
			{
				return _rewardLabel != null ? _rewardLabel.text : string.Empty;
			}
			set
			{
				if (_rewardLabel != null)
				{
					_rewardLabel.text = value;
				}
			}
		}

		/// <summary>
		/// This toggles only the reward title object; the reward pool and its container keep their
		/// active state either way.
		/// </summary>
		public bool RewardsContainerEnable
		{
			get
			{
				return _rewardTitle != null ? _rewardTitle.activeSelf : false;
			}
			set
			{
				if (_rewardTitle != null)
				{
					_rewardTitle.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Write-only: the entity is passed to the hero view's SetData and is not stored in this
		/// class. The attack/defence and side hero properties below follow the same pattern.
		/// </summary>
		public ReportHeroEntity HeroData
		{
			set
			{
				if (_mainHero != null)
				{
					_mainHero.SetData(value);
				}
			}
		}

		/// <summary>
		/// _lostUnitsBlock covers the whole lost-units section, while
		/// TroopsLostTitleContainerEnable toggles only its title block.
		/// </summary>
		public bool TroopsLostContainerEnable
		{
			get
			{
				return _lostUnitsBlock != null ? _lostUnitsBlock.activeSelf : false;
			}
			set
			{
				if (_lostUnitsBlock != null)
				{
					_lostUnitsBlock.SetActive(value);
				}
			}
		}

		public bool TroopsLostTitleContainerEnable
		{
			get
			{
				return _lostUnitsTitleBlock != null ? _lostUnitsTitleBlock.activeSelf : false;
			}
			set
			{
				if (_lostUnitsTitleBlock != null)
				{
					_lostUnitsTitleBlock.SetActive(value);
				}
			}
		}

		public string TroopsLostText
		{
			get
			{
				return _troopsLostLabel != null ? _troopsLostLabel.text : string.Empty;
			}
			set
			{
				if (_troopsLostLabel != null)
				{
					_troopsLostLabel.text = value;
				}
			}
		}

		public string NoTroopsLostText
		{
			get
			{
				return _noTroopsLostLabel != null ? _noTroopsLostLabel.text : string.Empty;
			}
			set
			{
				if (_noTroopsLostLabel != null)
				{
					_noTroopsLostLabel.text = value;
				}
			}
		}

		public bool NoTroopsLostContainerEnable
		{
			get
			{
				return _noTroopsLostContainer != null ? _noTroopsLostContainer.activeSelf : false;
			}
			set
			{
				if (_noTroopsLostContainer != null)
				{
					_noTroopsLostContainer.SetActive(value);
				}
			}
		}

		public ReportPlayerEntity LeftAttackDefenceData
		{
			set
			{
				if (_leftAttackDefenceContainer != null)
				{
					_leftAttackDefenceContainer.SetData(value);
				}
			}
		}

		public ReportPlayerEntity RightAttackDefenceData
		{
			set
			{
				if (_rightAttackDefenceContainer != null)
				{
					_rightAttackDefenceContainer.SetData(value);
				}
			}
		}

		public ReportHeroEntity LeftHeroData
		{
			set
			{
				if (_leftHero != null)
				{
					_leftHero.SetData(value);
				}
			}
		}

		public ReportHeroEntity RightHeroData
		{
			set
			{
				if (_rightHero != null)
				{
					_rightHero.SetData(value);
				}
			}
		}

		public string FullReportButtonText
		{
			get
			{
				return _fullReportButtonText != null ? _fullReportButtonText.text : string.Empty;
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
		/// Shows or hides the button's whole GameObject, so a hidden button also takes no clicks.
		/// The arrow toggles below work the same way.
		/// </summary>
		public bool FullReportButtonEnable
		{
			get
			{
				return _fullReportButton != null ? _fullReportButton.gameObject.activeSelf : false;
			}
			set
			{
				if (_fullReportButton != null)
				{
					_fullReportButton.gameObject.SetActive(value);
				}
			}
		}

		public bool RightArrowEnable
		{
			get
			{
				return _rightArrow != null ? _rightArrow.gameObject.activeSelf : false;
			}
			set
			{
				if (_rightArrow != null)
				{
					_rightArrow.gameObject.SetActive(value);
				}
			}
		}

		public bool LeftArrowEnable
		{
			get
			{
				return _leftArrow != null ? _leftArrow.gameObject.activeSelf : false;
			}
			set
			{
				if (_leftArrow != null)
				{
					_leftArrow.gameObject.SetActive(value);
				}
			}
		}

		public bool RightUnitsContainerEnable
		{
			get
			{
				return _rightUnitsContainer != null ? _rightUnitsContainer.gameObject.activeSelf : false;
			}
			set
			{
				if (_rightUnitsContainer != null)
				{
					_rightUnitsContainer.gameObject.SetActive(value);
				}
			}
		}

		public bool LeftUnitsContainerEnable
		{
			get
			{
				return _leftUnitsContainer != null ? _leftUnitsContainer.gameObject.activeSelf : false;
			}
			set
			{
				if (_leftUnitsContainer != null)
				{
					_leftUnitsContainer.gameObject.SetActive(value);
				}
			}
		}

		public string RightUnitsText
		{
			get
			{
				return _rightUnitsLabel != null ? _rightUnitsLabel.text : string.Empty;
			}
			set
			{
				if (_rightUnitsLabel != null)
				{
					_rightUnitsLabel.text = value;
				}
			}
		}

		public string LeftUnitsText
		{
			get
			{
				return _leftUnitsLabel != null ? _leftUnitsLabel.text : string.Empty;
			}
			set
			{
				if (_leftUnitsLabel != null)
				{
					_leftUnitsLabel.text = value;
				}
			}
		}

		public string RightNoUnitsText
		{
			get
			{
				return _rightNoUnitsLabel != null ? _rightNoUnitsLabel.text : string.Empty;
			}
			set
			{
				if (_rightNoUnitsLabel != null)
				{
					_rightNoUnitsLabel.text = value;
				}
			}
		}

		public string LeftNoUnitsText
		{
			get
			{
				return _leftNoUnitsLabel != null ? _leftNoUnitsLabel.text : string.Empty;
			}
			set
			{
				if (_leftNoUnitsLabel != null)
				{
					_leftNoUnitsLabel.text = value;
				}
			}
		}

		public bool RightNoUnitsContainerEnable
		{
			get
			{
				return _rightNoUnitsContainer != null ? _rightNoUnitsContainer.activeSelf : false;
			}
			set
			{
				if (_rightNoUnitsContainer != null)
				{
					_rightNoUnitsContainer.SetActive(value);
				}
			}
		}

		public bool LeftNoUnitsContainerEnable
		{
			get
			{
				return _leftNoUnitsContainer != null ? _leftNoUnitsContainer.activeSelf : false;
			}
			set
			{
				if (_leftNoUnitsContainer != null)
				{
					_leftNoUnitsContainer.SetActive(value);
				}
			}
		}

		public string LeftBonusesLabel
		{
			get
			{
				return _leftBonusesLabel != null ? _leftBonusesLabel.text : string.Empty;
			}
			set
			{
				if (_leftBonusesLabel != null)
				{
					_leftBonusesLabel.text = value;
				}
			}
		}

		public string RightBonusesLabel
		{
			get
			{
				return _rightBonusesLabel != null ? _rightBonusesLabel.text : string.Empty;
			}
			set
			{
				if (_rightBonusesLabel != null)
				{
					_rightBonusesLabel.text = value;
				}
			}
		}

		public string LeftNoBonusesText
		{
			get
			{
				return _leftNoBonusesLabel != null ? _leftNoBonusesLabel.text : string.Empty;
			}
			set
			{
				if (_leftNoBonusesLabel != null)
				{
					_leftNoBonusesLabel.text = value;
				}
			}
		}
		public string RightNoBonusesText
		{
			get
			{
				return _rightNoBonusesLabel != null ? _rightNoBonusesLabel.text : string.Empty;
			}
			set
			{
				if (_rightNoBonusesLabel != null)
				{
					_rightNoBonusesLabel.text = value;
				}
			}
		}

		public bool LeftNoBonusesContainerEnable
		{
			get
			{
				return _leftNoBonusesContainer != null ? _leftNoBonusesContainer.activeSelf : false;
			}
			set
			{
				if (_leftNoBonusesContainer != null)
				{
					_leftNoBonusesContainer.SetActive(value);
				}
			}
		}

		public bool RightNoBonusesContainerEnable
		{
			get
			{
				return _rightNoBonusesContainer != null ? _rightNoBonusesContainer.activeSelf : false;
			}
			set
			{
				if (_rightNoBonusesContainer != null)
				{
					_rightNoBonusesContainer.SetActive(value);
				}
			}
		}

		public bool LeftBonusesEnable
		{
			get
			{
				return _leftBonusesBlock != null ? _leftBonusesBlock.activeSelf : false;
			}
			set
			{
				if (_leftBonusesBlock != null)
				{
					_leftBonusesBlock.SetActive(value);
				}
			}
		}

		public bool RightBonusesEnable
		{
			get
			{
				return _rightBonusesBlock != null ? _rightBonusesBlock.activeSelf : false;
			}
			set
			{
				if (_rightBonusesBlock != null)
				{
					_rightBonusesBlock.SetActive(value);
				}
			}
		}

		/// <summary>
		/// The hero and attack/defence toggles act on the child views' own GameObjects, so hiding
		/// one also hides its avatar or info button.
		/// </summary>
		public bool RightHeroContainerEnable
		{
			get
			{
				return _rightHero != null ? _rightHero.gameObject.activeSelf : false;
			}
			set
			{
				if (_rightHero != null)
				{
					_rightHero.gameObject.SetActive(value);
				}
			}
		}
		
		public bool LeftHeroContainerEnable
		{
			get
			{
				return _leftHero != null ? _leftHero.gameObject.activeSelf : false;
			}
			set
			{
				if (_leftHero != null)
				{
					_leftHero.gameObject.SetActive(value);
				}
			}
		}

		public bool RightAttackDefenceContainerEnable
		{
			get
			{
				return _rightAttackDefenceContainer != null ? _rightAttackDefenceContainer.gameObject.activeSelf : false;
			}
			set
			{
				if (_rightAttackDefenceContainer != null)
				{
					_rightAttackDefenceContainer.gameObject.SetActive(value);
				}
			}
		}

		public bool LeftAttackDefenceContainerEnable
		{
			get
			{
				return _leftAttackDefenceContainer != null ? _leftAttackDefenceContainer.gameObject.activeSelf : false;
			}
			set
			{
				if (_leftAttackDefenceContainer != null)
				{
					_leftAttackDefenceContainer.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Lays out rewards in a two-column grid inside _rewardsContainer, reusing pooled
		/// ReportRewardView children. A null list counts as empty. The only yield is at the end, so
		/// when it is started with StartCoroutine, the whole layout is done before StartCoroutine
		/// returns.
		/// </summary>
		public IEnumerator SetRewards(List<ReportRewardEntity> data)
		{
			// Inactive children are included, so views hidden by an earlier call are reused before
			// any new instance is made.
			var children = new List<ReportRewardView>(_rewardsContainer.GetComponentsInChildren<ReportRewardView>(true));

			// The height is zeroed before the layout and set to the computed total after it.
			SetMinHeight(_rewardsContainer, 0);
			
			int rewardWidth = 0;

			int rowNumber = 0;
			int columnNumber = 0;

			// Half the column gap is taken off each column's width below. Shifting right by one
			// halves the value and drops any remainder: 11 gives 5.
			int halfXOffset = _rewardXOffset >> 1;

			int halfContainerWidth = 0;

			// Example: width 600, _rewardSideOffset 20 and _rewardXOffset 10 give halfXOffset 5,
			// rewardWidth ((600 - 40) >> 1) - 5 = 275 and halfContainerWidth 300. Without a
			// RectTransform both stay 0, so every reward gets width 0 and x equal to
			// _rewardSideOffset.
			RectTransform rt = _rewardsContainer.GetComponent<RectTransform>();
			if (rt != null)
			{
				var containerWidth = (int) Mathf.Abs(rt.rect.width);
				rewardWidth = ((containerWidth - _rewardSideOffset * 2) >> 1) - halfXOffset;
				halfContainerWidth = containerWidth >> 1; 
			}

			// A null list counts as empty.
			int dataCount = data != null ? data.Count : 0;

			// columnCount is the number of rows of two, rounded up: 5 rewards give 5 / 2 = 2, plus
			// 1 for the remainder, so 3.
			int remainderOfTheDivision = dataCount % 2;

			int columnCount = dataCount / 2;
			if (remainderOfTheDivision > 0)
			{
				++columnCount;
			}

			// With 3 rows, _rewardHeight 50, _rewardYOffset 10 and _rewardBottomOffset 5,
			// totalHeight is 150 + 30 + 10 = 190. With no rewards it is just twice the bottom
			// offset.
			int totalHeight = _rewardHeight * columnCount + _rewardYOffset * columnCount + _rewardBottomOffset * 2;

			int i = 0;

			for (i = 0; i < dataCount; ++i)
			{
				// ElementAtOrDefault yields null for a null entry; that case is handled below,
				// after the pool slot exists.
				var entity = data != null ? data.ElementAtOrDefault(i) : null;

				// When the pool is short, a new view is added under the container with
				// worldPositionStays false, so it keeps the prefab's local layout.
				if (children.Count <= i)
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
							Log.Exception(new System.NullReferenceException("[ReportRewardView][SetResource] Error create prefab"));
						}
					}
				}
				else
				{
					// A reused view is disposed first and then filled again below.
					children[i].Dispose();
				}

				// A null entry still takes a pool slot, kept hidden, so later rewards stay in step
				// with children.
				if (entity == null)
				{
					// Because continue skips the counter update, the next reward takes this cell's
					// grid position.
					Log.Exception(new System.NullReferenceException("entity == null"));
					if (i < children.Count)
						children[i].gameObject.SetActive(false);
					continue;
				}

				// rowNumber is the column within a row (0 or 1), and columnNumber is the row
				// index. In the 600-wide example, column 0 lands at x = 20 - 300 = -280 and column
				// 1 at 20 + 275 + 10 - 300 = 5. y steps down from totalHeight by one height plus
				// one gap per row.
				var currentXOffset = _rewardSideOffset + (rewardWidth * rowNumber) + (_rewardXOffset * rowNumber) - halfContainerWidth;
				var currentYOffset = totalHeight - _rewardTopOffset - (_rewardHeight * columnNumber + _rewardYOffset * columnNumber);

				children[i].gameObject.SetActive(true);
				children[i].SetData(data[i]);
				children[i].transform.localPosition = new Vector3(currentXOffset, currentYOffset, 0);

				var childRectTransform = children[i].GetComponent<RectTransform>();
				if (childRectTransform != null)
				{
					childRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rewardWidth);
				}

				// After the second cell the counters wrap to the next row, except after the final
				// reward, where nothing more is placed.
				rowNumber++;
				if (rowNumber == 2 && i != dataCount - 1)
				{
					rowNumber = 0;
					columnNumber++;
				}
			}

			SetMinHeight(_rewardsContainer, totalHeight);

			// Here i equals dataCount. Every pooled view beyond it is disposed, moved back to the
			// origin and hidden, so a shorter list leaves no rewards from a previous fill.
			for (; i < children.Count; ++i)
			{
				var current = children[i];
				current.Dispose();
				current.transform.localPosition = Vector3.zero;
				current.gameObject.SetActive(false);
			}

			// The single yield ends the coroutine and hands back the pool list.
			yield return children;
		}

		/// <summary>
		/// Fills one bonus layout group from its pool of ReportBonusView children, creating views
		/// as needed. The VerticalLayoutGroup places them, so only data and visibility are set
		/// here. data must not be null, because its Count is read directly; an empty list hides
		/// every pooled view.
		/// </summary>
		private IEnumerator SetBonusesData(VerticalLayoutGroup container, List<ReportBonusEntity> data)
		{
			var children = new List<ReportBonusView>(container.GetComponentsInChildren<ReportBonusView>(true));

			int i = 0;

			for (i = 0; i < data.Count; ++i)
			{
				if (children.Count <= i)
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
							Log.Exception(new System.NullReferenceException());
							continue;
						}
					}
				}
				else
				{
					children[i].Dispose();
				}

				children[i].gameObject.SetActive(true);
				children[i].SetData(data[i]);
			}

			// Surplus views are disposed, moved to the origin and hidden, as in the hand-placed
			// grids.
			for (; i < children.Count; ++i)
			{
				var current = children[i];
				current.Dispose();
				current.transform.localPosition = Vector3.zero;
				current.gameObject.SetActive(false);
			}

			yield return children;
		}

		/// <summary>
		/// Uses the same pooling as SetBonusesData, for ReportUnitListItemView children of one
		/// side's layout group; data must not be null here either.
		/// </summary>
		private IEnumerator SetSideUnitsData(VerticalLayoutGroup container, List<ReportUnitListItemEntity> data)
		{
			var children = new List<ReportUnitListItemView>(container.GetComponentsInChildren<ReportUnitListItemView>(true));

			int i = 0;
			for (i = 0; i < data.Count; ++i)
			{
				if (children.Count <= i)
				{
					var instance = Instantiate(_unitsPrefab);

					if (instance != null)
					{
						var view = instance.GetComponent<ReportUnitListItemView>();
						if (view != null)
						{
							view.transform.SetParent(container.transform, false);
							children.Add(view);
						}
						else
						{
							Log.Exception(new System.NullReferenceException());
							continue;
						}
					}
				}
				else
				{
					children[i].Dispose();
				}

				children[i].gameObject.SetActive(true);
				children[i].SetData(data[i]);
			}

			for (; i < children.Count; ++i)
			{
				var current = children[i];
				current.Dispose();
				current.transform.localPosition = Vector3.zero;
				current.gameObject.SetActive(false);
			}

			yield return children;
		}

		/// <summary>
		/// Started as a coroutine, but since its only yield is at the end, the whole list is built
		/// during this call. The three wrappers below work the same way.
		/// </summary>
		private void SetLeftUnitsData(List<ReportUnitListItemEntity> data)
		{
			StartCoroutine(SetSideUnitsData(_leftUnitsContainer, data));
		}

		private void SetRightUnitsData(List<ReportUnitListItemEntity> data)
		{
			StartCoroutine(SetSideUnitsData(_rightUnitsContainer, data));
		}

		private void SetLeftBonusesData(List<ReportBonusEntity> data)
		{
			StartCoroutine(SetBonusesData(_leftBonusesContainer, data));
		}

		private void SetRightBonusesData(List<ReportBonusEntity> data)
		{
			StartCoroutine(SetBonusesData(_rightBonusesContainer, data));
		}

		/// <summary>
		/// Lays out lost units on a grid of _troopsInRow columns inside _lostUnitsContainer,
		/// placing each ReportUnitView by hand. When there are fewer units than one row holds, the
		/// row is centred. A null list counts as empty.
		/// </summary>
		private IEnumerator SetUnitsData(List<ReportUnitEntity> data)
		{
			var children = new List<ReportUnitView>(_lostUnitsContainer.GetComponentsInChildren<ReportUnitView>(true));

			SetMinHeight(_lostUnitsContainer, 0);

			int i = 0;
			
			int rowNumber = 0;
			int columnNumber = 0;

			// rowWidth is the span of a full row, and offsetX is half of it, which puts the row's
			// middle at x = 0. Example: 3 per row, width 100 and offset 10 give rowWidth 320,
			// startXOffset 50 and offsetX 160, so a full row sits at x = -110, 0 and 110.
			int rowWidth = _troopsWidth * _troopsInRow + _troopsOffset * (_troopsInRow - 1);
			int startXOffset = _troopsWidth >> 1;
			int offsetX = rowWidth >> 1;

			int notEnoughItemsOffset = 0;

			int dataCount = data != null ? data.Count : 0;

			// Rows needed, rounded up: 7 units at 3 per row give 2 full rows plus 1, so 3.
			int remainderOfTheDivision = dataCount % _troopsInRow;

			int columnCount = dataCount / _troopsInRow;
			if (remainderOfTheDivision > 0)
			{
				++columnCount;
			}

            // Example: _troopsYPosition -60, startXOffset 50, height 80, offset 10, 3 rows and
            // bottom offset 20 give 60 - 50 + 270 + 20 = 300.
            int totalHeight = System.Math.Abs(_troopsYPosition) - startXOffset + (_troopsHeight * columnCount + _troopsOffset * columnCount) + _troopsBottomOffset;

			// For display the element that is not enought by centering
			if (dataCount < _troopsInRow)
			{
				// Each missing cell counts as a width plus a gap, and the units move right by half
				// of that total. With 2 units out of 3, the shift is (100 + 10) >> 1 = 55, which
				// puts them at x = -55 and 55. In a list longer than one row, a partial last row
				// gets no shift and starts at the left.
				var difference = _troopsInRow - dataCount;
				notEnoughItemsOffset = (_troopsWidth * difference + _troopsOffset * difference) >> 1;
			}

			for (i = 0; i < dataCount; ++i)
			{
				if (children.Count <= i)
				{
					var instance = Instantiate(_lostUnitPrefab);

					if (instance != null)
					{
						var view = instance.GetComponent<ReportUnitView>();
						if (view != null)
						{
							view.transform.SetParent(_lostUnitsContainer.transform, false);
							children.Add(view);
						}
						else
						{
							Log.Exception(new System.NullReferenceException());
							continue;
						}
					}
				}
				else
				{
					children[i].Dispose();
				}

				// Same scheme as the reward grid: rowNumber is the place within a row and
				// columnNumber the row index. Each further row sits one cell height plus
				// _troopsOffset below _troopsYPosition.
				var currentXOffset = startXOffset + notEnoughItemsOffset + (_troopsWidth * rowNumber) + (_troopsOffset * rowNumber) - offsetX;
				var currentYOffset = _troopsYPosition - (_troopsHeight * columnNumber + _troopsOffset * columnNumber);

				children[i].gameObject.SetActive(true);
				children[i].SetData(data[i]);
				children[i].transform.localPosition = new Vector3(currentXOffset, currentYOffset, 0);
				children[i].gameObject.SetActive(true);

				rowNumber++;
				if (rowNumber == _troopsInRow && i != dataCount - 1)
				{
					rowNumber = 0;
					columnNumber++;
				}
			}

			SetMinHeight(_lostUnitsContainer, totalHeight);

			// Surplus pooled views are disposed, reset to the origin and hidden, as in SetRewards.
			for (; i < children.Count; ++i)
			{
				var current = children[i];
				current.Dispose();
				current.transform.localPosition = Vector3.zero;
				current.gameObject.SetActive(false);
			}

			yield return children;
		}

		/// <summary>
		/// Copies a ReportSpyEntity into the window stage by stage; data must not be null. Each
		/// yield returns a string label, which Unity treats as a wait of one frame, so under
		/// StartCoroutine each stage shows up a frame after the one before it.
		/// </summary>
		public IEnumerator SetData(ReportSpyEntity data)
		{
			// Clears minimum heights left by an earlier report before the new content sets heights
			// again.
			foreach (var resetItem in _resetLayoutElements)
			{
				resetItem.minHeight = 0;
			}			
		
			WinDefeatText = data.WinDefeatText;

			Banner = data.Banner;

			LocationTitleText = data.LocationTitleText;
			LocationValueText = data.LocationValueText;

			CoordinatesTitleText = data.CoordinatesTitleText;
			CoordinatesValueLabel = data.CoordinatesValueLabel;

			DateText = data.DateText;
			TimeText = data.TimeText;

			yield return "set top info";

			RewardsText = data.RewardsText;
			RewardsContainerEnable = data.RewardsContainerEnable;

			// SetRewards runs to completion inside this call, so the rewards are already placed
			// when the yield below is reached.
			StartCoroutine(SetRewards(data.Rewards));
			yield return "set rewards";

			HeroData = data.HeroData;

			yield return "set hero data";

			TroopsLostContainerEnable = data.TroopsLostContainerEnable;
			TroopsLostTitleContainerEnable = data.TroopsLostContainerEnable;

			TroopsLostText = data.TroopsLostText;
			NoTroopsLostText = data.NoTroopsLostText;
			NoTroopsLostContainerEnable = data.NoTroopsLostContainerEnable;

			StartCoroutine(SetUnitsData(data.Units));
			yield return "set troops";
			
			LeftAttackDefenceContainerEnable = data.LeftAttackDefenceContainerEnable;
			RightAttackDefenceContainerEnable = data.RightAttackDefenceContainerEnable;

			LeftAttackDefenceData = data.LeftAttackDefenceData;
			RightAttackDefenceData = data.RightAttackDefenceData;

			yield return "set attack / defence users";
			
			LeftUnitsContainerEnable = data.LeftUnitsContainerEnable;
			RightUnitsContainerEnable = data.RightUnitsContainerEnable;

			LeftUnitsText = data.LeftUnitsText;
			RightUnitsText = data.RightUnitsText;

			LeftNoUnitsText = data.LeftNoUnitsText;
			RightNoUnitsText = data.RightNoUnitsText;

			LeftNoUnitsContainerEnable = data.LeftNoUnitsContainerEnable;
			RightNoUnitsContainerEnable = data.RightNoUnitsContainerEnable;

			SetLeftUnitsData(data.LeftUnits);
			SetRightUnitsData(data.RightUnits);

			yield return "set attack / defence units";

			LeftHeroContainerEnable = data.LeftHeroContainerEnable;
			RightHeroContainerEnable = data.RightHeroContainerEnable;

			LeftHeroData = data.LeftHeroData;
			RightHeroData = data.RightHeroData;
			
			yield return "set attack / defence heros";

			LeftBonusesEnable = data.LeftBonusesEnable;
			RightBonusesEnable = data.RightBonusesEnable;

			LeftBonusesLabel = data.LeftBonusesLabel;
			RightBonusesLabel = data.RightBonusesLabel;

			LeftNoBonusesText = data.LeftNoBonusesText;
			RightNoBonusesText = data.RightNoBonusesText;

			LeftNoBonusesContainerEnable = data.LeftNoBonusesContainerEnable;
			RightNoBonusesContainerEnable = data.RightNoBonusesContainerEnable;

			SetLeftBonusesData(data.LeftBonuses);
			SetRightBonusesData(data.RightBonuses);

			yield return "set bonuses";

			FullReportButtonText = data.FullReportButtonText;
			FullReportButtonEnable = data.FullReportButtonEnable;

			// The arrows and the full-report button are set last, after all the content.
			RightArrowEnable = data.RightArrowEnable;
			LeftArrowEnable = data.LeftArrowEnable;

			yield return "all elements is build";
		}

		/// <summary>
		/// Resets the text labels and hides the no-troops container, and nothing else. The banner,
		/// the other show/hide flags and the pooled reward, unit and bonus views keep their state
		/// until the next SetData.
		/// </summary>
		public void Dispose()
		{
			WinDefeatText = string.Empty;

			LocationTitleText = string.Empty;
			LocationValueText = string.Empty;
			
			CoordinatesTitleText = string.Empty;
			CoordinatesValueLabel = string.Empty;
			
			DateText = string.Empty;
			TimeText = string.Empty;
			
			RewardsText = string.Empty;

			TroopsLostText = string.Empty;
			NoTroopsLostText = string.Empty;
			NoTroopsLostContainerEnable = false;

			FullReportButtonText = string.Empty;
		}

		/// <summary>
		/// Sets both the LayoutElement minimum, which a parent layout reads, and the
		/// RectTransform's own vertical size. The container's height therefore follows the value
		/// whether or not a layout group drives it.
		/// </summary>
		private void SetMinHeight(GameObject container, int height)
		{
			LayoutElement currentLayoutElement = container.GetComponent<LayoutElement>();
			if (currentLayoutElement != null)
			{
				currentLayoutElement.minHeight = height;
			}

			RectTransform rectTransform = container.GetComponent<RectTransform>();
			if (rectTransform != null)
			{
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			}
		}

		private void SetPreferredHeight(GameObject container, int height)
		{
			LayoutElement currentLayoutElement = container.GetComponent<LayoutElement>();
			if (currentLayoutElement != null)
			{
				currentLayoutElement.preferredHeight = height;
			}
		}

		/// <summary>
		/// This handler and the ones below forward Unity button clicks and child-view events to the
		/// public events, each by invoking its OneListener with any id it received.
		/// </summary>
		private void onCoordinatesClickHandler()
		{
			_onCoordinatesClick.Invoke();
		}

		private void onPlayerCoordinatesClick(int value)
		{
			_playerCoordinatesClick.Invoke(value);
		}

		private void onLeftArrowClickHandler()
		{
			_onLeftArrow.Invoke();
		}

		private void onRightArrowClickHandler()
		{
			_onRightArrow.Invoke();
		}

		private void onFullReportClickHandler()
		{
			_onFullReportClick.Invoke();
		}

		private void onInfoClick(int id)
		{
			_playerInfoClick.Invoke(id);
		}

		private void HeroOnAvatarClick(int ownerId)
		{
			_heroAvatarClick.Invoke(ownerId);
		}
	}
}
