/*
 * Shows one reinforcement report in a window that a caller fills by running SetData as a coroutine
 * with a single entity. OnEnable hooks the Unity buttons and the child player and hero views to
 * private handlers, which forward into readonly OneListener fields. OnDisable unhooks them.
 * Outside code subscribes through the public events, which store handlers in those fields, so
 * subscriptions outlive disable and enable cycles. Most properties write straight to serialized
 * widgets and do nothing when a widget is unassigned. Unit and bonus rows are pooled: existing
 * children are reused, missing ones are built from prefabs and surplus ones are hidden.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using Pirates.Components;
using MVC;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class ReportSendReinforcementView : BaseWindowView,IDisposable
	{
		/// <summary>
		/// These three objects are swapped against each other by the Preloader property, which does
		/// not null-check them, so all three must be assigned.
		/// </summary>
		[Header("MAIN CONTAINERS")]
		[SerializeField]
		private GameObject _mainContainer;
		[SerializeField]
		private GameObject _bottomContainer;
		[SerializeField]
		private GameObject _preloader;

		[Header("TOP INFO")]
		[SerializeField]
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

		[Header("UNITS CONTAINER")]
		[SerializeField]
		private GridLayoutGroup _unitsContainer;
		/// <summary>
		/// The prefab must carry a ReportUnitView component. Otherwise SetUnits logs an exception
		/// and adds no row for that entry.
		/// </summary>
		[SerializeField] 
		private GameObject _unitPrefab;
		[SerializeField] 
		private Text _unitsLabel;
		[SerializeField]
		private Text _unitsDescriptionLabel;
		[SerializeField]
		private GameObject _unitsBlock;
		[SerializeField]
		private GameObject _noUnitsBlock;

		/// <summary>
		/// Each side's player view raises info and coordinates clicks with an int. That int is
		/// passed unchanged to OnPlayerInfoClick and OnPlayerCoordinatesClick.
		/// </summary>
		[Header("ATTACK / DEFENCE")]
		[SerializeField]
		private ReportPlayerView _leftAttackDefenceContainer;
		[SerializeField]
		private ReportPlayerView _rightAttackDefenceContainer;

		/// <summary>
		/// Both hero views feed one shared handler. OnHeroAvatarClick therefore carries only the
		/// int that the clicked view passes, not which side it came from.
		/// </summary>
		[Header("HERO CONTAINERS")]
		[SerializeField]
		private ReportHeroView _leftHero;
		[SerializeField]
		private ReportHeroView _rightHero;

		[SerializeField]
		[Header("BONUSES CONTAINERS")] 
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
		[SerializeField]
		private VerticalLayoutGroup _leftBonusesContainer;
		[SerializeField] 
		private VerticalLayoutGroup _rightBonusesContainer;
		/// <summary>
		/// Both bonus columns share this prefab. It must carry a ReportBonusView, or the new copy
		/// is logged and skipped.
		/// </summary>
		[SerializeField] 
		private GameObject _bonusPrefab;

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
		private SolrilioComponent _solrilioComponent;
		/// <summary>
		/// SetData loops over this list unconditionally, so it must be assigned, even if empty.
		/// </summary>
		[SerializeField] 
		private List<LayoutElement> _resetLayoutElements; 

		public SolrilioComponent SolrilioComponent{get{return _solrilioComponent;}}

		/// <summary>
		/// These fields back the public events below. OnDisable never clears them, so subscribers
		/// stay registered while the view is inactive.
		/// </summary>
		readonly OneListener _onLeftArrow = new OneListener();
		readonly OneListener _onRightArrow = new OneListener();
		readonly OneListener _onFullReportClick = new OneListener();
		readonly OneListener<int> _playerInfoClick = new OneListener<int>();
		readonly OneListener _onCoordinatesClick = new OneListener();
		readonly OneListener<int> _playerCoordinatesClick = new OneListener<int>();
		readonly OneListener<int> _heroAvatarClick = new OneListener<int>();



		/// <summary>
		/// Custom add and remove accessors route each subscription into the matching OneListener
		/// field instead of a field-like event.
		/// </summary>
		public event Action OnLeftArrowClick{add{_onLeftArrow.Add(value);}remove{_onLeftArrow.Remove(value);}}
		public event Action OnRightArrowClick{add{_onRightArrow.Add(value);}remove{_onRightArrow.Remove(value);}}
		public event Action OnFullReportClick{add{_onFullReportClick.Add(value);}remove{_onFullReportClick.Remove(value);}}
		public event Action<int> OnPlayerInfoClick{add{_playerInfoClick.Add(value);}remove{_playerInfoClick.Remove(value);}}
		public event Action OnCoordinatesClick{add{_onCoordinatesClick.Add(value);}remove{_onCoordinatesClick.Remove(value);}}
		public event Action<int> OnPlayerCoordinatesClick{add{_playerCoordinatesClick.Add(value);}remove{_playerCoordinatesClick.Remove(value);}}
		public event Action<int> OnHeroAvatarClick{add{_heroAvatarClick.Add(value);}remove{_heroAvatarClick.Remove(value);}}

		/// <summary>
		/// Every subscription made here has a matching removal in OnDisable, so an enable after a
		/// disable does not attach a handler twice.
		/// </summary>
		protected override void OnEnable()
		{
			if (_coordinatesButton != null) {
				_coordinatesButton.onClick.AddListener (onCoordinatesClickHandler);
			}
			if (_leftArrow != null) {
				_leftArrow.onClick.AddListener (onLeftArrowClickHandler);
			}
			if (_rightArrow != null) {
				_rightArrow.onClick.AddListener (onRightArrowClickHandler);
			}
			if (_fullReportButton != null) {
				_fullReportButton.onClick.AddListener (onFullReportClickHandler);
			}
			if (_leftAttackDefenceContainer != null) {
				_leftAttackDefenceContainer.OnInfoClick += onInfoClick;
				_leftAttackDefenceContainer.OnCoordinatesClick += onPlayerCoordinatesClick;

			}
			if (_rightAttackDefenceContainer != null) {
				_rightAttackDefenceContainer.OnInfoClick += onInfoClick;
				_rightAttackDefenceContainer.OnCoordinatesClick += onPlayerCoordinatesClick;
			}
			if (_leftHero!=null) {
				_leftHero.OnAvatarClick+=HeroOnAvatarClick;
			}
			if (_rightHero!=null) {
				_rightHero.OnAvatarClick+=HeroOnAvatarClick;
			}

			base.OnEnable ();
		}

		/// <summary>
		/// Buttons are cleared with RemoveAllListeners, which drops every runtime listener on them,
		/// not only the handlers OnEnable added. Child view events are unhooked one handler at a
		/// time.
		/// </summary>
		protected override void OnDisable()
		{
			if (_coordinatesButton != null) {
				_coordinatesButton.onClick.RemoveAllListeners ();
			}
			if (_leftArrow != null) {
				_leftArrow.onClick.RemoveAllListeners ();
			}
			if (_rightArrow != null) {
				_rightArrow.onClick.RemoveAllListeners ();
			}
			if (_fullReportButton != null) {
				_fullReportButton.onClick.RemoveAllListeners ();
			}
			if (_leftAttackDefenceContainer != null) {
				_leftAttackDefenceContainer.OnInfoClick -= onInfoClick;
				_leftAttackDefenceContainer.OnCoordinatesClick -= onPlayerCoordinatesClick;

			}
			if (_rightAttackDefenceContainer != null) {
				_rightAttackDefenceContainer.OnInfoClick -= onInfoClick;
				_rightAttackDefenceContainer.OnCoordinatesClick -= onPlayerCoordinatesClick;
			}
			if (_leftHero!=null) {
				_leftHero.OnAvatarClick-=HeroOnAvatarClick;
			}
			if (_rightHero!=null) {
				_rightHero.OnAvatarClick-=HeroOnAvatarClick;
			}
			base.OnDisable ();
		}

		/// <summary>
		/// Setting true hides the main and bottom containers and shows the preloader; false does
		/// the reverse. The getter reads only the preloader's own flag, so it can disagree with the
		/// containers if they are toggled elsewhere.
		/// </summary>
		public bool Preloader 
		{
			get{return _preloader.activeSelf;}
			set{ 
				_mainContainer.SetActive (!value);
				_bottomContainer.SetActive (!value);
				_preloader.SetActive (value);
			}
		}

		/// <summary>
		/// All text properties in this view follow one pattern. The getter returns string.Empty and
		/// the setter does nothing when the label is unassigned.
		/// </summary>
		public string WinDefeatText
		{
			get{
				if (_winDefeatLabel != null) {
					return _winDefeatLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_winDefeatLabel != null) {
					_winDefeatLabel.text = value;
				}
			}
		}

		/// <summary>
		/// Returns null rather than an empty sprite when no banner widget is assigned. The setter
		/// passes the value to ImageOverride.SetSprite as given.
		/// </summary>
		public AsyncSprite Banner
		{
			get{
				if (_banner != null) {
					return _banner.GetSprite ();
				}
				return null;
			}
			set{
				if (_banner != null) {
					_banner.SetSprite (value);
				}
			}
		}

		public string LocationTitleText
		{
			get{
				if (_locationLabel != null) {
					return _locationLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_locationLabel != null) {
					_locationLabel.text = value;
				}
			}
		}

		public string LocationValueText
		{
			get{
				if (_locationValueLabel != null) {
					return _locationValueLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_locationValueLabel != null) {
					_locationValueLabel.text = value;
				}
			}
		}

		public string CoordinatesTitleText
		{
			get{
				if (_coordinatesLabel != null) {
					return _coordinatesLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_coordinatesLabel != null) {
					_coordinatesLabel.text = value;
				}
			}
		}

		/// <summary>
		/// This is a string property like the others. It reads and writes the text of the
		/// coordinates value label.
		/// </summary>
		public string CoordinatesValueLabel
		{
			get{
				if (_coordinatesValueLabel != null) {
					return _coordinatesValueLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_coordinatesValueLabel != null) {
					_coordinatesValueLabel.text = value;
				}
			}
		}

		public string DateText
		{
			get{
				if (_dateLabel!=null) {
					return _dateLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_dateLabel != null) {
					_dateLabel.text = value;
				}
			}
		}

		public string TimeText
		{
			get{
				if (_timeLabel!=null) {
					return _timeLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_timeLabel != null) {
					_timeLabel.text = value;
				}
			}
		}

		public string UnitsText
		{
			get{
				if (_unitsLabel!=null) {
					return _unitsLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_unitsLabel!=null) {
					_unitsLabel.text = value;
				}
			}
		}

		public string UnitsDescriptionText
		{
			get{
				if (_unitsDescriptionLabel != null) {
					return _unitsDescriptionLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_unitsDescriptionLabel!=null) {
					_unitsDescriptionLabel.text = value;
				}
			}
		}

		/// <summary>
		/// Visibility properties read activeSelf, which is the object's own flag. A block can
		/// therefore report true while a hidden parent keeps it off screen. They return false when
		/// the object is unassigned.
		/// </summary>
		public bool UnitsBlockEnable
		{
			get{
				if (_unitsBlock != null) {
					return _unitsBlock.activeSelf;
				}
				return false;
			}
			set{
				if (_unitsBlock != null) {
					_unitsBlock.SetActive (value);
				}
			}
		}

		/// <summary>
		/// This is set independently of UnitsBlockEnable. Nothing here keeps the two blocks
		/// exclusive, so the entity has to supply matching flags.
		/// </summary>
		public bool NoUnitsBlockEnable
		{
			get{
				if (_noUnitsBlock!=null) {
					return _noUnitsBlock.activeSelf;
				}
				return false;
			}
			set{
				if (_noUnitsBlock!=null) {
					_noUnitsBlock .SetActive(value);
				}
			}
		}


		/// <summary>
		/// Write-only: the entity is handed to the player view's SetData and not kept here. It is
		/// silently dropped when the container is unassigned.
		/// </summary>
		public ReportPlayerEntity LeftAttackDefenceData
		{
			set{ 
				if (_leftAttackDefenceContainer != null) {
					_leftAttackDefenceContainer.SetData (value);
				}
			}
		}

		public ReportPlayerEntity RightAttackDefenceData
		{
			set{ 
				if (_rightAttackDefenceContainer != null) {
					_rightAttackDefenceContainer.SetData (value);
				}
			}
		}

		/// <summary>
		/// Write-only like the player data. The hero entity goes to ReportHeroView.SetData, and the
		/// view keeps no copy to read back.
		/// </summary>
		public ReportHeroEntity LeftHeroData
		{
			set{ 
				if (_leftHero != null) {
					_leftHero.SetData (value);
				}
			}
		}

		public ReportHeroEntity RightHeroData
		{
			set{ 
				if (_rightHero != null) {
					_rightHero.SetData (value);
				}
			}
		}

		public string FullReportButtonText
		{
			get{
				if (_fullReportButtonText != null) {
					return _fullReportButtonText.text;
				}
				return string.Empty;
			}
			set{
				if (_fullReportButtonText != null) {
					_fullReportButtonText.text =value;
				}
			}
		}

		/// <summary>
		/// Toggles the whole button GameObject, so a hidden button cannot raise OnFullReportClick.
		/// </summary>
		public bool FullReportButtonEnable
		{
			get{
				if (_fullReportButton != null) {
					return _fullReportButton.gameObject.activeSelf;
				}
				return false;
			}
			set{
				if (_fullReportButton != null) {
					_fullReportButton.gameObject.SetActive (value);
				}
			}
		}

		/// <summary>
		/// Arrow visibility comes only from the entity. This view does not work out whether another
		/// report exists in either direction.
		/// </summary>
		public bool RightArrowEnable
		{
			get{
				if (_rightArrow!=null) {
					return _rightArrow.gameObject.activeSelf;
				}
				return false;
			}
			set{
				if (_rightArrow != null) {
					_rightArrow.gameObject.SetActive (value);
				}
			}
		}

		public bool LeftArrowEnable
		{
			get{
				if (_leftArrow != null) {
					return _leftArrow.gameObject.activeSelf;
				}
				return false;
			}
			set{
				if (_leftArrow != null) {
					_leftArrow.gameObject.SetActive (value);
				}
			}
		}

		public string LeftBonusesLabel
		{
			get{
				if (_leftBonusesLabel != null) 
				{
					return _leftBonusesLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_leftBonusesLabel != null) 
				{
					_leftBonusesLabel.text = value;
				}
			}
		}

		public string RightBonusesLabel
		{
			get{
				if (_rightBonusesLabel != null) 
				{
					return _rightBonusesLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_rightBonusesLabel != null) 
				{
					_rightBonusesLabel.text = value;
				}
			}
		}

		public string LeftNoBonusesText
		{
			get{
				if (_leftNoBonusesLabel != null) {
					return _leftNoBonusesLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_leftNoBonusesLabel!=null) {
					_leftNoBonusesLabel.text = value;
				}
			}
		}

		public string RightNoBonusesText
		{
			get{
				if (_rightNoBonusesLabel != null) {
					return _rightNoBonusesLabel.text;
				}
				return string.Empty;
			}
			set{
				if (_rightNoBonusesLabel!=null) {
					_rightNoBonusesLabel.text = value;
				}
			}
		}

		public bool LeftNoBonusesContainerEnable
		{
			get{
				if (_leftNoBonusesContainer!=null) {
					return _leftNoBonusesContainer.activeSelf;
				}
				return false;
			}
			set{
				if (_leftNoBonusesContainer != null) {
					_leftNoBonusesContainer.SetActive (value);
				}
			}
		}

		public bool RightNoBonusesContainerEnable
		{
			get{
				if (_rightNoBonusesContainer != null) {
					return _rightNoBonusesContainer.activeSelf;
				}
				return false;
			}
			set{
				if (_rightNoBonusesContainer!=null) {
					_rightNoBonusesContainer.SetActive (value);
				}
			}
		}


		public bool LeftBonusesEnable
		{
			get{
				if (_leftBonusesBlock!=null) {
					return _leftBonusesBlock.activeSelf;
				}
				return false;
			}
			set{
				if (_leftBonusesBlock!=null) {
					_leftBonusesBlock.SetActive (value);
				}
			}
		}

		public bool RightBonusesEnable
		{
			get{
				if (_rightBonusesBlock!=null) {
					return _rightBonusesBlock.activeSelf;
				}
				return false;
			}
			set{
				if (_rightBonusesBlock!=null) {
					_rightBonusesBlock.SetActive (value);
				}
			}
		}

		public bool RightHeroContainerEnable
		{
			get{
				if (_rightHero!=null) {
					return _rightHero.gameObject.activeSelf;
				}
				return false;
			}
			set{
				if (_rightHero != null) {
					_rightHero.gameObject.SetActive (value);
				}
			}
		}

		public bool LeftHeroContainerEnable
		{
			get{
				if (_leftHero!=null) {
					return _leftHero.gameObject.activeSelf;
				}
				return false;
			}
			set{
				if (_leftHero!=null) {
					_leftHero.gameObject.SetActive (value);
				}
			}
		}

		public bool RightAttackDefenceContainerEnable
		{
			get{
				if (_rightAttackDefenceContainer!=null) {
					return _rightAttackDefenceContainer.gameObject.activeSelf;
				}
				return false;
			}
			set{
				if (_rightAttackDefenceContainer != null) {
					_rightAttackDefenceContainer.gameObject.SetActive (value);
				}
			}
		}

		public bool LeftAttackDefenceContainerEnable
		{
			get{
				if (_leftAttackDefenceContainer!=null) {
					return _leftAttackDefenceContainer.gameObject.activeSelf;
				}
				return false;
			}
			set{
				if (_leftAttackDefenceContainer!=null) {
					_leftAttackDefenceContainer.gameObject.SetActive (value);
				}
			}
		}

		/// <summary>
		/// Fills the unit grid from a pool of rows. Row i gets data[i], rows are created from
		/// _unitPrefab when data outruns the pool, and leftover rows are hidden. Example: with 5
		/// pooled rows and 3 entries, rows 0–2 are disposed, shown and refilled, and rows 3–4 are
		/// disposed, moved to local origin and deactivated. With 7 entries, two new rows are added.
		/// Empty data hides every row. Neither data nor _unitsContainer may be null.
		/// </summary>
		public IEnumerator SetUnits(List<ReportUnitEntity> data)
		{
			// Passing true includes inactive children, so rows hidden by an earlier call are found
			// and reused rather than recreated.
			var children = new List<ReportUnitView> (_unitsContainer.GetComponentsInChildren<ReportUnitView> (true));
			for (var i = 0; i < data.Count; ++i) {
				// When the pool has no row at index i, a new instance is parented to the grid
				// without keeping world position and appended, so it becomes children[i].
				if (children.Count <= i) {
					var instance = Instantiate (_unitPrefab);
					if (instance != null) {
						var view = instance.GetComponent<ReportUnitView> ();
						if (view != null) {
							view.transform.SetParent (_unitsContainer.transform, false);
							children.Add (view);
						} else {
							Log.Exception(new NullReferenceException());
							continue;
						}
					}
				} else {
					children [i].Dispose ();
				}
				children [i].gameObject.SetActive (true);
				children [i].SetData (data [i]);
			}

			// Surplus rows stay parented so that a later, longer list can reuse them instead of
			// instantiating again.
			for (var i = data.Count; i < children.Count; ++i) {
				children [i].Dispose ();
				children [i].transform.localPosition = Vector3.zero;
				children [i].gameObject.SetActive (false);
			}
			// All rows are filled before this single yield. Under StartCoroutine the work is done
			// synchronously on start, and the yielded list only delays completion by a frame.
			yield return children;
		}
			
		/// <summary>
		/// Uses the same pooling as SetUnits, but for bonus rows in the given column. Each call
		/// looks only at its own container's children, so the two columns keep separate pools.
		/// </summary>
		private IEnumerator SetBonusesData(VerticalLayoutGroup container,List<ReportBonusEntity> data)
		{
			var children = new List<ReportBonusView> (container.GetComponentsInChildren<ReportBonusView> (true));
			for (var i = 0; i < data.Count; ++i) {
				if (children.Count <= i) {
					var instance = Instantiate (_bonusPrefab);
					if (instance != null) {
						var view = instance.GetComponent<ReportBonusView> ();
						if (view != null) {
							view.transform.SetParent (container.transform, false);
							children.Add (view);
						} else {
							Log.Exception(new NullReferenceException());
							continue;
						}
					}
				} else {
					children [i].Dispose ();
				}
				children [i].gameObject.SetActive (true);
				children [i].SetData (data [i]);
			}

			for (var i = data.Count; i < children.Count; ++i) {
				children [i].Dispose ();
				children [i].transform.localPosition = Vector3.zero;
				children [i].gameObject.SetActive (false);
			}
			yield return children;
		}

		/// <summary>
		/// Starts the fill as its own coroutine instead of being yielded from SetData. Because
		/// SetBonusesData finishes its work before its first yield, the rows are filled
		/// immediately.
		/// </summary>
		private void SetLeftBonusesData(List<ReportBonusEntity> data)
		{
			StartCoroutine(SetBonusesData(_leftBonusesContainer,data));
		}

		private void SetRightBonusesData(List<ReportBonusEntity> data)
		{
			StartCoroutine(SetBonusesData(_rightBonusesContainer,data));
		}

		/// <summary>
		/// Builds the window in six stages and yields a string after each one. Under StartCoroutine
		/// each yield waits a frame, so the build is spread over six frames. The strings only label
		/// the stages. data and its Units, LeftBonuses and RightBonuses lists must not be null.
		/// </summary>
		public IEnumerator SetData(ReportSendReinforcementEntity data)
		{
			// Zeroes minHeight on each listed layout element before any content is set, so heights
			// left by earlier content do not hold the layout open.
			foreach(var resetItem in _resetLayoutElements)
			{
				resetItem.minHeight = 0f;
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

			UnitsText = data.UnitsText;
			UnitsDescriptionText = data.UnitsDescriptionText;
			UnitsBlockEnable = data.UnitsBlockEnable;
			NoUnitsBlockEnable = data.NoUnitsBlockEnable;
			// SetUnits is started rather than yielded, so SetData does not wait on it. The rows
			// are still filled at once, since SetUnits does all its work before its only yield.
			StartCoroutine (SetUnits (data.Units));

			yield return "set units";

			// Visibility is set before the data, so each player view is already active or inactive
			// as the entity says when its SetData runs.
			LeftAttackDefenceContainerEnable = data.LeftAttackDefenceContainerEnable;
			RightAttackDefenceContainerEnable = data.RightAttackDefenceContainerEnable;
			LeftAttackDefenceData = data.LeftAttackDefenceData;
			RightAttackDefenceData = data.RightAttackDefenceData;

			yield return "set attack / defence users";

			// Follows the same order as the player views: containers are shown or hidden first,
			// then each hero view receives its entity.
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
			SetLeftBonusesData (data.LeftBonuses);
			SetRightBonusesData (data.RightBonuses);

			yield return "set attack / defence bonuses";

			// The bottom panel comes last. Button text, full-report visibility and both arrows
			// come straight from the entity.
			FullReportButtonText = data.FullReportButtonText;
			FullReportButtonEnable = data.FullReportButtonEnable;
			RightArrowEnable = data.RightArrowEnable;
			LeftArrowEnable = data.LeftArrowEnable;

			yield return "all elements is build";
		}

		/// <summary>
		/// Resets only the top-info texts, the units texts and both units blocks, plus the
		/// full-report text. The banner, bonus labels, player and hero data, pooled rows, arrows
		/// and event subscriptions are left unchanged.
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
			UnitsText = string.Empty;
			UnitsDescriptionText = string.Empty;
			UnitsBlockEnable = false;
			NoUnitsBlockEnable = false;
			FullReportButtonText = string.Empty;
		}

		/// <summary>
		/// These private handlers connect widget callbacks to the OneListener fields, so outside
		/// code never subscribes to the widgets directly.
		/// </summary>
		private void onCoordinatesClickHandler()
		{
			_onCoordinatesClick.Invoke ();
		}
		/// <summary>
		/// Receives the int raised by either player view's coordinates click and relays it as
		/// given.
		/// </summary>
		private void onPlayerCoordinatesClick(int value)
		{
			_playerCoordinatesClick.Invoke (value);
		}
		private void onLeftArrowClickHandler()
		{
			_onLeftArrow.Invoke ();
		}
		private void onRightArrowClickHandler()
		{
			_onRightArrow.Invoke ();
		}
		private void onFullReportClickHandler()
		{
			_onFullReportClick.Invoke ();
		}

		/// <summary>
		/// Receives the int from either player view's info click; its meaning is set by
		/// ReportPlayerView.
		/// </summary>
		private void onInfoClick(int id)
		{
			_playerInfoClick.Invoke (id);
		}

		/// <summary>
		/// Receives the int raised by either hero view and passes it through unchanged. The value's
		/// meaning is decided by ReportHeroView.
		/// </summary>
		private void HeroOnAvatarClick(int ownerId)
		{
			_heroAvatarClick.Invoke (ownerId);
		}
	}
}
