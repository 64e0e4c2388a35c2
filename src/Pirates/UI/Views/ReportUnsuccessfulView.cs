/*
 * Fills a battle-report window for an unsuccessful outcome from a ReportUnsuccessfulEntity and
 * turns its button clicks into plain C# events. SetData copies the entity into the view section by
 * section through null-checked properties, yielding a label between sections. It fills the
 * lost-unit grid and the bonus list by reusing child views already in the hierarchy and cloning
 * prefabs only for extra rows. Clicks go from each Button to a private handler, then to a
 * OneListener that the public events add to and remove from; this wiring exists only between
 * OnEnable and OnDisable. Dispose blanks most texts and hides two containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MVC;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// Most properties do nothing when their field is unassigned, but Preloader, SetUnitsData and
    /// SetBonusesData use their fields without a null check, so those fields must be set on the
    /// prefab.
    /// </summary>
    public class ReportUnsuccessfulView : BaseWindowView, IDisposable
    {
        /// <summary>
        /// _mainContainer and _bottomContainer are hidden together whenever the preloader is shown;
        /// see Preloader.
        /// </summary>
        [SerializeField, Header("MAIN CONTAINERS")]
        private GameObject _mainContainer;
        [SerializeField]
        private GameObject _bottomContainer;
        /// <summary>
        /// Shown in place of the two containers above while Preloader is true.
        /// </summary>
        [SerializeField]
        private GameObject _preloader;
        [SerializeField, Header("TOP INFO")]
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
        /// Clicks on this button surface as OnCoordinatesClick; the coordinates text itself is in
        /// _coordinatesValueLabel.
        /// </summary>
        [SerializeField]
        private Button _coordinatesButton;
        [SerializeField]
        private Text _dateLabel;
        [SerializeField]
        private Text _timeLabel;

        [SerializeField, Header("BATTLE RESULT")]
        private Text _battleResultLabel;
        [SerializeField]
        private Text _battleResultDescription;

        [SerializeField, Header("HERO CONTAINER")]
        private GameObject _heroLabelContainer;
        [SerializeField]
        private Text _heroLabel;
        [SerializeField]
        private GameObject _heroContainer;
        [SerializeField]
        private Text _noHeroLabel;
        [SerializeField]
        private GameObject _heroInfoContainer;
        [SerializeField]
        private Text _heroNameLabel;
        [SerializeField]
        private ImageOverride _heroIcon;
        /// <summary>
        /// Clicking the hero avatar raises OnHeroAvatarClick; the picture itself is _heroIcon, set
        /// through HeroIcon.
        /// </summary>
        [SerializeField]
        private Button _mainHeroAvatar;
        [SerializeField]
        private Text _heroLevelLabel;
        [SerializeField]
        private Text _heroLevelValueLabel;
        [SerializeField]
        private Text _heroExperienceLabel;
        [SerializeField]
        private Text _heroExperienceValueLabel;

        [SerializeField, Header("TROOPS CONTAINER")]
        private GameObject _troopsTitleContainer;
        [SerializeField]
        private GameObject _troopsMainContainer;
        [SerializeField]
        private Text _troopsLostLabel;
        [SerializeField]
        private Text _noTroopsLostLabel;
        [SerializeField]
        private GameObject _noTroopsLostContainer;
        /// <summary>
        /// Parent of the pooled ReportUnitView rows; SetUnitsData treats its existing children,
        /// including inactive ones, as the pool.
        /// </summary>
        [SerializeField]
        private GridLayoutGroup _lostUnitsContainer;
        /// <summary>
        /// Cloned when the pool under _lostUnitsContainer has fewer rows than there are units.
        /// GetComponent is called on the clone's root, so ReportUnitView must sit on the prefab's
        /// root object.
        /// </summary>
        [SerializeField]
        private GameObject _lostUnitPrefab;

        [SerializeField, Header("BONUSES CONTAINER")]
        private GameObject _bonusesBlock;
        [SerializeField]
        private GameObject _bonusesTitleBlock;
        [SerializeField]
        private Text _bonusesLabel;
        [SerializeField]
        private Text _noBonusesLabel;
        [SerializeField]
        private GameObject _noBonusesContainer;
        /// <summary>
        /// Parent of the pooled ReportBonusView rows, handled by SetBonusesData the same way as the
        /// unit grid.
        /// </summary>
        [SerializeField]
        private VerticalLayoutGroup _bonusesContainer;
        /// <summary>
        /// Cloned for each bonus beyond the existing rows; its root must carry ReportBonusView.
        /// </summary>
        [SerializeField]
        private GameObject _bonusPrefab;

        [SerializeField, Header("BOTTOM PANEL")]
        private Button _leftArrow;
        [SerializeField]
        private Button _rightArrow;
        [SerializeField]
        private Button _fullReportButton;
        [SerializeField]
        private Text _fullReportButtonText;

        #region Listenners

        /// <summary>
        /// One OneListener per button. The button handlers at the end of the class call Invoke on
        /// them, and the public events only add to or remove from them, so subscribers never touch
        /// the Button components.
        /// </summary>
        private readonly OneListener _onCoordinatesClick = new OneListener();
        private readonly OneListener _onLeftArrow = new OneListener();
        private readonly OneListener _onRightArrow = new OneListener();
        private readonly OneListener _onFullReportClick = new OneListener();
        private readonly OneListener _heroAvatarClick = new OneListener();

        /// <summary>
        /// Custom add and remove accessors store the delegate in the matching OneListener instead
        /// of a compiler-generated field, so raising the event goes through that object's Invoke.
        /// </summary>
        public event Action OnCoordinatesClick
        {
            add { _onCoordinatesClick.Add(value); }
            remove { _onCoordinatesClick.Remove(value); }
        }
        public event Action OnLeftArrowClick
        {
            add { _onLeftArrow.Add(value); }
            remove { _onLeftArrow.Remove(value); }
        }
        public event Action OnRightArrowClick
        {
            add { _onRightArrow.Add(value); }
            remove { _onRightArrow.Remove(value); }
        }
        public event Action OnFullReportClick
        {
            add { _onFullReportClick.Add(value); }
            remove { _onFullReportClick.Remove(value); }
        }
        public event Action OnHeroAvatarClick
        {
            add { _heroAvatarClick.Add(value); }
            remove { _heroAvatarClick.Remove(value); }
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// Hooks each assigned button to its private handler before the base class runs its own
        /// enable logic; unassigned buttons are skipped.
        /// </summary>
        protected override void OnEnable()
        {
            if (_coordinatesButton != null)
            {
                _coordinatesButton.onClick.AddListener(onCoordinatesClickHandler);
            }
            if (_leftArrow != null)
            {
                _leftArrow.onClick.AddListener(OnLeftArrowClickHandler);
            }
            if (_rightArrow != null)
            {
                _rightArrow.onClick.AddListener(OnRightArrowClickHandler);
            }
            if (_fullReportButton != null)
            {
                _fullReportButton.onClick.AddListener(OnFullReportClickHandler);
            }
            if (_mainHeroAvatar != null)
            {
                _mainHeroAvatar.onClick.AddListener(HeroOnAvatarClick);
            }

            base.OnEnable();
        }

        /// <summary>
        /// RemoveAllListeners clears every listener added at runtime to these buttons, not only the
        /// handlers added in OnEnable, while listeners wired in the Inspector stay. Pairing it with
        /// OnEnable keeps one handler per button across repeated enable and disable cycles, so a
        /// single click does not raise an event twice.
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
            if (_mainHeroAvatar != null)
            {
                _mainHeroAvatar.onClick.RemoveAllListeners();
            }

            base.OnDisable();
        }
        #endregion

        /// <summary>
        /// Switches between loading and content: true shows _preloader and hides both the main and
        /// bottom containers, false does the reverse. The getter reads only the preloader's own
        /// flag, so it does not reflect changes made directly to the other two containers.
        /// </summary>
        public bool Preloader
        {
            get
            {
                return _preloader.activeSelf;
            }
            set
            {
                _mainContainer.SetActive(!value);
                _bottomContainer.SetActive(!value);
                _preloader.SetActive(value);
            }
        }

        /// <summary>
        /// Like the text properties that follow, the getter returns string.Empty and the setter
        /// does nothing when the label is unassigned, so a missing Text on the prefab leaves that
        /// field out instead of throwing.
        /// </summary>
        public string WinDefeatText
        {
            get
            {
                if (_winDefeatLabel != null) return _winDefeatLabel.text;
                return string.Empty;
            }

            set
            {
                if (_winDefeatLabel != null) _winDefeatLabel.text = value;
            }
        }

        /// <summary>
        /// Delegates to ImageOverride.GetSprite and SetSprite; the getter returns null when no
        /// banner is assigned.
        /// </summary>
        public AsyncSprite Banner
        {
            get
            {
                if (_banner != null) return _banner.GetSprite();
                return null;
            }

            set
            {
                if (_banner != null) _banner.SetSprite(value);
            }
        }

        public string LocationTitleText
        {
            get
            {
                if (_locationLabel != null) return _locationLabel.text;
                return string.Empty;
            }

            set
            {
                if (_locationLabel != null) _locationLabel.text = value;
            }
        }

        public string LocationValueText
        {
            get
            {
                if (_locationValueLabel != null) return _locationValueLabel.text;
                return string.Empty;
            }

            set
            {
                if (_locationValueLabel != null) _locationValueLabel.text = value;
            }
        }

        public string CoordinatesTitleText
        {
            get
            {
                if (_coordinatesLabel != null) return _coordinatesLabel.text;
                return string.Empty;
            }

            set
            {
                if (_coordinatesLabel != null) _coordinatesLabel.text = value;
            }
        }

        public string CoordinatesValueLabel
        {
            get
            {
                if (_coordinatesValueLabel != null) return _coordinatesValueLabel.text;
                return string.Empty;
            }

            set
            {
                if (_coordinatesValueLabel != null) _coordinatesValueLabel.text = value;
            }
        }

        public string DateText
        {
            get
            {
                if (_dateLabel != null) return _dateLabel.text;
                return string.Empty;
            }

            set
            {
                if (_dateLabel != null) _dateLabel.text = value;
            }
        }

        public string TimeText
        {
            get
            {
                if (_timeLabel != null) return _timeLabel.text;
                return string.Empty;
            }

            set
            {
                if (_timeLabel != null) _timeLabel.text = value;
            }
        }

        public string BattleResultLabel
        {
            get
            {
                if (_battleResultLabel != null) return _battleResultLabel.text;
                return string.Empty;
            }

            set
            {
                if (_battleResultLabel != null) _battleResultLabel.text = value;
            }
        }

        public string BattleResultDescription
        {
            get
            {
                if (_battleResultDescription != null) return _battleResultDescription.text;
                return string.Empty;
            }

            set
            {
                if (_battleResultDescription != null) _battleResultDescription.text = value;
            }
        }

        /// <summary>
        /// Toggle properties like this one report false when their GameObject is unassigned.
        /// activeSelf reflects only the object's own flag, so true can be returned while a parent
        /// is inactive.
        /// </summary>
        public bool HeroContainerTitleEnable
        {
            get
            {
                if (_heroLabelContainer != null) return _heroLabelContainer.activeSelf;
                return false;
            }

            set
            {
                if (_heroLabelContainer != null) _heroLabelContainer.SetActive(value);
            }
        }

        public bool HeroContainerEnable
        {
            get
            {
                if (_heroContainer != null) return _heroContainer.activeSelf;
                return false;
            }

            set
            {
                if (_heroContainer != null) _heroContainer.SetActive(value);
            }
        }

        public string HeroText
        {
            get
            {
                if (_heroLabel != null) return _heroLabel.text;
                return string.Empty;
            }
            set
            {
                if (_heroLabel != null) _heroLabel.text = value;
            }
        }

        public string NoHeroText
        {
            get
            {
                if (_noHeroLabel != null) return _noHeroLabel.text;
                return string.Empty;
            }
            set
            {
                if (_noHeroLabel != null) _noHeroLabel.text = value;
            }
        }

        public bool HeroInfoContainerEnable
        {
            get
            {
                if (_heroInfoContainer != null) return _heroInfoContainer.activeSelf;
                return false;
            }

            set
            {
                if (_heroInfoContainer != null) _heroInfoContainer.SetActive(value);
            }
        }

        public string HeroName
        {
            get
            {
                if (_heroNameLabel != null) return _heroNameLabel.text;
                return string.Empty;
            }

            set
            {
                if (_heroNameLabel != null) _heroNameLabel.text = value;
            }
        }

        /// <summary>
        /// Write-only, unlike Banner: nothing reads the hero icon back from the view.
        /// </summary>
        public AsyncSprite HeroIcon
        {
            set
            {
                if (_heroIcon != null) _heroIcon.SetSprite(value);
            }
        }

        public string HeroLevelTitleText
        {
            get
            {
                if (_heroLevelLabel != null) return _heroLevelLabel.text;
                return string.Empty;
            }

            set
            {
                if (_heroLevelLabel != null) _heroLevelLabel.text = value;
            }
        }

        public string HeroLevelValueText
        {
            get
            {
                if (_heroLevelValueLabel != null) return _heroLevelValueLabel.text;
                return string.Empty;
            }

            set
            {
                if (_heroLevelValueLabel != null) _heroLevelValueLabel.text = value;
            }
        }

        public string HeroExperienceTitleText
        {
            get
            {
                if (_heroExperienceLabel != null) return _heroExperienceLabel.text;
                return string.Empty;
            }

            set
            {
                if (_heroExperienceLabel != null) _heroExperienceLabel.text = value;
            }
        }

        public string HeroExperienceValueText
        {
            get
            {
                if (_heroExperienceValueLabel != null) return _heroExperienceValueLabel.text;
                return string.Empty;
            }

            set
            {
                if (_heroExperienceValueLabel != null) _heroExperienceValueLabel.text = value;
            }
        }

        public bool ShowTroopsTitle
        {
            get
            {
                if (_troopsTitleContainer != null) return _troopsTitleContainer.activeSelf;
                return false;
            }

            set
            {
                if (_troopsTitleContainer != null) _troopsTitleContainer.SetActive(value);
            }
        }

        public bool ShowTroopsContainer
        {
            get
            {
                if (_troopsMainContainer != null) return _troopsMainContainer.activeSelf;
                return false;
            }

            set
            {
                if (_troopsMainContainer != null) _troopsMainContainer.SetActive(value);
            }
        }

        public string TroopsLostText
        {
            get
            {
                if (_troopsLostLabel != null) return _troopsLostLabel.text;
                return string.Empty;
            }

            set
            {
                if (_troopsLostLabel != null) _troopsLostLabel.text = value;
            }
        }

        public string NoTroopsLostText
        {
            get
            {
                if (_noTroopsLostLabel != null) return _noTroopsLostLabel.text;
                return string.Empty;
            }

            set
            {
                if (_noTroopsLostLabel != null) _noTroopsLostLabel.text = value;
            }
        }

        public bool NoTroopsLostContainerEnable
        {
            get
            {
                if (_noTroopsLostContainer != null) return _noTroopsLostContainer.activeSelf;
                return false;
            }

            set
            {
                if (_noTroopsLostContainer != null) _noTroopsLostContainer.SetActive(value);
            }
        }

        public string FullReportButtonText
        {
            get
            {
                if (_fullReportButtonText != null) return _fullReportButtonText.text;
                return string.Empty;
            }

            set
            {
                if (_fullReportButtonText != null) _fullReportButtonText.text = value;
            }
        }

        /// <summary>
        /// Shows or hides the whole button GameObject rather than its interactable state, so a
        /// hidden button also receives no clicks; the arrow properties below work the same way.
        /// </summary>
        public bool FullReportButtonEnable
        {
            get
            {
                if (_fullReportButton != null)
                {
                    return _fullReportButton.gameObject.activeSelf;
                }
                return false;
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
                if (_rightArrow != null) return _rightArrow.gameObject.activeSelf;
                return false;
            }

            set
            {
                if (_rightArrow != null) _rightArrow.gameObject.SetActive(value);
            }
        }

        public bool LeftArrowEnable
        {
            get
            {
                if (_leftArrow != null)
                {
                    return _leftArrow.gameObject.activeSelf;
                }
                return false;
            }
            set
            {
                if (_leftArrow != null)
                {
                    _leftArrow.gameObject.SetActive(value);
                }
            }
        }

        public string BonusesLabel
        {
            get
            {
                if (_bonusesLabel != null) return _bonusesLabel.text;
                return string.Empty;
            }

            set
            {
                if (_bonusesLabel != null) _bonusesLabel.text = value;
            }
        }

        public string NoBonusesText
        {
            get
            {
                if (_noBonusesLabel != null) return _noBonusesLabel.text;
                return string.Empty;
            }

            set
            {
                if (_noBonusesLabel != null) _noBonusesLabel.text = value;
            }
        }

        public bool NoBonusesContainerEnable
        {
            get
            {
                if (_noBonusesContainer != null) return _noBonusesContainer.activeSelf;
                return false;
            }

            set
            {
                if (_noBonusesContainer != null) _noBonusesContainer.SetActive(value);
            }
        }

        public bool BonusesEnable
        {
            get
            {
                if (_bonusesBlock != null) return _bonusesBlock.activeSelf;
                return false;
            }

            set
            {
                if (_bonusesBlock != null) _bonusesBlock.SetActive(value);
            }
        }

        public bool BonusesTitleEnable
        {
            get
            {
                if (_bonusesTitleBlock != null) return _bonusesTitleBlock.activeSelf;
                return false;
            }

            set
            {
                if (_bonusesTitleBlock != null) _bonusesTitleBlock.SetActive(value);
            }
        }

        /// <summary>
        /// Brings the bonus list in line with data, one ReportBonusView per entry, and reuses rows
        /// already under _bonusesContainer. Example: with three existing rows and five entries,
        /// rows 0 to 2 are disposed and refilled and rows 3 and 4 are new clones. With three rows
        /// and one entry, row 0 is refilled and rows 1 and 2 are disposed and hidden. data must not
        /// be null, because its Count is read first.
        /// </summary>
        private IEnumerator SetBonusesData(List<ReportBonusEntity> data)
        {
            // Passing true includes inactive children, so rows hidden by an earlier call are found
            // and reused instead of being cloned again.
            ReportBonusView[] children = _bonusesContainer.GetComponentsInChildren<ReportBonusView>(true);
            // The copy can grow with new clones, while children keeps only the rows that existed
            // before this call; the hiding loop below walks children.
            List<ReportBonusView> childrenList = new List<ReportBonusView>(children);

            int index = 0;
            for (; index < data.Count; index++)
            {
                // Count <= index means the pool has run out at this position, so a new row has to
                // be cloned.
                if (childrenList.Count <= index)
                {
                    GameObject instance = Instantiate(_bonusPrefab);
                    if (instance != null)
                    {
                        ReportBonusView view = instance.GetComponent<ReportBonusView>();
                        if (view != null)
                        {
                            // worldPositionStays false keeps the prefab's local position, rotation
                            // and scale relative to the container.
                            view.transform.SetParent(_bonusesContainer.transform, false);
                            childrenList.Add(view);
                        }
                        else
                        {
                            // A clone without ReportBonusView is logged and the entry is skipped.
                            Log.Exception(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                {
                    childrenList[index].Dispose();
                }

                // Activation comes before SetData, so a row hidden by an earlier call becomes
                // visible again when it is refilled.
                childrenList[index].gameObject.SetActive(true);
                childrenList[index].SetData(data[index]);
            }

            // index now equals data.Count, and every pre-existing row from there on is surplus.
            // Walking only the original array is enough, because clones are made only after the
            // original rows run out.
            while (index < children.Length)
            {
                ReportBonusView child = children[index];
                child.Dispose();
                // After Dispose, the hidden row is also moved back to the container's local
                // origin.
                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);

                index++;
            }

            // The only yield comes after all the work. Run through StartCoroutine, the whole list
            // is therefore updated during the StartCoroutine call itself, and the coroutine ends
            // on a later frame. Nothing in this class reads the yielded list.
            yield return childrenList;
        }

        /// <summary>
        /// Same pooling as SetBonusesData, applied to lost units in the grid under
        /// _lostUnitsContainer with _lostUnitPrefab as the row template; a change to one of the two
        /// methods needs the same change in the other.
        /// </summary>
        private IEnumerator SetUnitsData(List<ReportUnitEntity> data)
        {
            ReportUnitView[] children = _lostUnitsContainer.GetComponentsInChildren<ReportUnitView>(true);
            List<ReportUnitView> childrenList = new List<ReportUnitView>(children);

            int index = 0;
            for (; index < data.Count; index++)
            {
                if (childrenList.Count <= index)
                {
                    GameObject instance = Instantiate(_lostUnitPrefab);
                    if (instance != null)
                    {
                        ReportUnitView view = instance.GetComponent<ReportUnitView>();
                        if (view != null)
                        {
                            view.transform.SetParent(_lostUnitsContainer.transform, false);
                            childrenList.Add(view);
                        }
                        else
                        {
                            Log.Exception(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                {
                    childrenList[index].Dispose();
                }

                childrenList[index].gameObject.SetActive(true);
                childrenList[index].SetData(data[index]);
            }

            // Hides the unit rows beyond data.Count, as in the bonus list.
            while (index < children.Length)
            {
                ReportUnitView child = children[index];
                child.Dispose();
                child.transform.localPosition = Vector3.zero;
                child.gameObject.SetActive(false);

                index++;
            }

            yield return childrenList;
        }

        /// <summary>
        /// Copies a report into the window in five sections and yields a label string after each
        /// one. Under StartCoroutine each string yield resumes on the next frame, so the work
        /// spreads over several frames. A caller that steps the enumerator itself sets the pace.
        /// data must not be null, and its Units and Bonuses lists are read when their sections run.
        /// </summary>
        public IEnumerator SetData(ReportUnsuccessfulEntity data)
        {
            WinDefeatText = data.WinDefeatText;
            Banner = data.Banner;
            LocationTitleText = data.LocationTitleText;
            LocationValueText = data.LocationValueText;
            CoordinatesTitleText = data.CoordinatesTitleText;
            CoordinatesValueLabel = data.CoordinatesValueLabel;
            DateText = data.DateText;
            TimeText = data.TimeText;
            BattleResultLabel = data.BattleResultLabel;
            BattleResultDescription = data.BattleResultDescription;

            // Top info and the battle result are written before the first yield, so they are set
            // on the first step.
            yield return "set top info";

            HeroContainerEnable = data.HeroContainerEnable;
            HeroText = data.HeroText;
            NoHeroText = data.NoHeroText;
            HeroInfoContainerEnable = data.HeroInfoContainerEnable;
            HeroName = data.HeroName;
            HeroIcon = data.HeroIcon;
            HeroLevelTitleText = data.HeroLevelTitleText;
            HeroLevelValueText = data.HeroLevelValueText;
            HeroExperienceTitleText = data.HeroExperienceTitleText;
            HeroExperienceValueText = data.HeroExperienceValueText;

            yield return "set hero info";

            ShowTroopsTitle = data.ShowTroopsTitle;
            ShowTroopsContainer = data.ShowTroopsContainer;
            TroopsLostText = data.TroopsLostText;
            NoTroopsLostText = data.NoTroopsLostText;
            NoTroopsLostContainerEnable = data.NoTroopsLostContainerEnable;
            // StartCoroutine runs SetUnitsData up to its only yield straight away, so the unit
            // grid is rebuilt before this call returns; data.Units must not be null.
            StartCoroutine(SetUnitsData(data.Units));

            yield return "set troops lost";

            BonusesEnable = data.BonusesEnable;
            BonusesTitleEnable = data.BonusesTitleEnable;
            BonusesLabel = data.BonusesLabel;
            NoBonusesText = data.NoBonusesText;
            NoBonusesContainerEnable = data.NoBonusesContainerEnable;
            // As with units, the bonus rows are rebuilt before this call returns; data.Bonuses
            // must not be null.
            StartCoroutine(SetBonusesData(data.Bonuses));

            yield return "set bonuses";

            // The bottom panel is set last, and its button and arrow visibility comes entirely
            // from the entity.
            FullReportButtonText = data.FullReportButtonText;
            FullReportButtonEnable = data.FullReportButtonEnable;
            RightArrowEnable = data.RightArrowEnable;
            LeftArrowEnable = data.LeftArrowEnable;

            yield return "all elements is build";
        }

        /// <summary>
        /// Clears the texts that SetData writes and hides the hero info and no-troops containers.
        /// The banner, hero icon, section toggles and arrows keep their current state until the
        /// next SetData overwrites them.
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
            HeroText = string.Empty;
            NoHeroText = string.Empty;
            HeroInfoContainerEnable = false;
            HeroName = string.Empty;
            HeroLevelTitleText = string.Empty;
            HeroLevelValueText = string.Empty;
            HeroExperienceTitleText = string.Empty;
            HeroExperienceValueText = string.Empty;
            TroopsLostText = string.Empty;
            NoTroopsLostText = string.Empty;
            NoTroopsLostContainerEnable = false;
            FullReportButtonText = string.Empty;

            SetUnitsData(null);
        }

        /// <summary>
        /// These button callbacks forward to the listeners. They are attached in OnEnable and
        /// removed in OnDisable, so clicks reach subscribers only while the view is enabled.
        /// </summary>
        private void onCoordinatesClickHandler()
        {
            _onCoordinatesClick.Invoke();
        }
        private void OnLeftArrowClickHandler()
        {
            _onLeftArrow.Invoke();
        }
        private void OnRightArrowClickHandler()
        {
            _onRightArrow.Invoke();
        }
        private void OnFullReportClickHandler()
        {
            _onFullReportClick.Invoke();
        }
        private void HeroOnAvatarClick()
        {
            _heroAvatarClick.Invoke();
        }
    }
}
