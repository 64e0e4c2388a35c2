/*
 * Presents a bonus upgrade window: serialized Unity UI references are filled through null-guarded
 * properties and setter methods, and button clicks become C# events. Awake attaches four buttons
 * to private handlers, and each handler invokes a OneListener that the public event accessors add
 * to and remove from. SetResourceRequirements, SetItemRequirements and SetRewars rebuild their
 * lists by reusing the active children already under each container, creating prefab instances for
 * any shortfall and hiding or destroying the surplus. Dispose blanks texts, icons and both level
 * sliders so the view can be filled again, but it leaves the requirement and reward lists, the
 * container visibility and the research progress as they are.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    /// <summary>
    /// When a serialized reference below is left unassigned, the matching property setter does
    /// nothing and its getter returns string.Empty, null or false, so a prefab may leave out any
    /// widget without causing a null reference here.
    /// </summary>
    public class BonusUpgradeView : BaseWindowView
    {
        [SerializeField] private ImageOverride _icon;
		[SerializeField] private ImageOverride _iconMini;
        [SerializeField] private ShaderSwitcher _iconShader;

        [SerializeField] private Text _upgradeResearchTitle;
        [SerializeField] private Text _researchRequirementsTitle;
        [SerializeField] private Text _additionalRewardTitle;
        /// <summary>
        /// Parent object of the requirements title; RequirementsTitleEnable toggles this object,
        /// not the title Text itself.
        /// </summary>
        [SerializeField] private GameObject _researchRequirementsTitleConainer;
		/// <summary>
		/// Both level sliders get the same 0..maxLevel range in SetBonusProgress, with one showing
		/// the current level and the other the next level.
		/// </summary>
		[SerializeField] private Slider _bonusLevelSlider;
		[SerializeField] private Slider _bonusNextLevelSlider;
		[SerializeField] private Text _bonusPercentCurrentValueText;
		[SerializeField] private Text _bonusPercentPlusText;
		[SerializeField] private Text _bonusPercentNextValueText;
		[SerializeField] private Text _bonulLevelTitleText;
		[SerializeField] private Text _bonulLevelValueText;
        [SerializeField] private Text _bonusNameText;
        [SerializeField] private Text _desctiptionText;

        [SerializeField] private Text _upgradeTimeText;
        [SerializeField] private Text _upgradeTimeTitleText;

        [SerializeField] private Text _instantUpgradeText;
        [SerializeField] private Image _instantUpgradeIcon;
        [SerializeField] private Text _instantUpgradeTitleText;

        [SerializeField] private Button _instantUpgradeButton;
        [SerializeField] private Text _instantUpgradeButtonLabel;

        [SerializeField] private Button _upgradeButton;
        [SerializeField] private Text _upgradeButtonLabel;
        [SerializeField] private ShaderSwitcher _upgradeButtonShader;

        [SerializeField] private Button _accelerateButton;
        [SerializeField] private Image _accelerateButtonImage;
        [SerializeField] private ShaderSwitcher _accelerateButtonShader;

        [SerializeField] private Button _cancelUpgradeButton;

        [SerializeField] private Text _accelerateButtonLabel;
        [SerializeField] private Text _cancelUpgradeButtonLabel;

        [SerializeField] private GameObject _researchProgressContainer;
        [SerializeField] private Slider _researchProgressSlider;
        [SerializeField] private Text _researchProgressTitle;
        [SerializeField] private Text _researchProgressValue;

        /// <summary>
        /// Resource requirements are dealt alternately into these two columns, which both sit
        /// inside _resourceRequirementsContainer.
        /// </summary>
        [SerializeField] private VerticalLayoutGroup _resourceRequirementsLeft;
        [SerializeField] private VerticalLayoutGroup _resourceRequirementsRight;
        [SerializeField] private HorizontalLayoutGroup _resourceRequirementsContainer;

        [SerializeField] private VerticalLayoutGroup _gridLayoutItemRequirements;
        /// <summary>
        /// Prefab that SetResource instantiates whenever a column has fewer reusable rows than
        /// requirements; it must carry a BonusUpgradeResource component.
        /// </summary>
        [SerializeField] private GameObject _resourceRequirementPrefab;
        /// <summary>
        /// Prefab instantiated by SetItemRequirements for missing rows; it must carry a
        /// BonusUpgradeItem component.
        /// </summary>
        [SerializeField] private GameObject _itemRequirementPrefab;
        [SerializeField] private GameObject _timePriceContainer;
        [SerializeField] private GameObject _additionalRewardContainer;

        [SerializeField] private Transform _gridLayoutReward;
        /// <summary>
        /// Prefab instantiated by SetRewars for missing rows; it must carry a BonusUpgradeReward
        /// component.
        /// </summary>
        [SerializeField] private GameObject _rewardItemPrefab;

        /// <summary>
        /// Backing stores for the public events: the event accessors only add and remove handlers
        /// here, and the private click handlers invoke them.
        /// </summary>
        private readonly OneListener _upgradeListener = new OneListener();
        private readonly OneListener _instantUpgradeListener = new OneListener();

        private readonly OneListener _accelerateListener = new OneListener();
        private readonly OneListener _cancelUpgradeListener = new OneListener();

        /// <summary>
        /// Backs ADD_RESOURCE; in this class it is invoked only through OnAddResourceClick.
        /// </summary>
        private readonly OneListener<ItemRequirementEntity> _addResourceListener = new OneListener<ItemRequirementEntity>();
        /// <summary>
        /// Backs REQUIRENMENT_CLICK; SetItemRequirements routes each item row's CLICK here through
        /// OnRequirementClick.
        /// </summary>
        private readonly OneListener<ItemRequirementEntity> _requirenmentClickListener = new OneListener<ItemRequirementEntity>();

        /// <summary>
        /// Handlers are stored in _upgradeListener and run when _upgradeButton is clicked, by way
        /// of UpgradeHandler.
        /// </summary>
        public event Action UPGRADE
        {
            add { _upgradeListener.Add(value); }
            remove { _upgradeListener.Remove(value); }
        }

        /// <summary>
        /// Raised when _instantUpgradeButton is clicked, by way of InstanceUpgradeHandler.
        /// </summary>
        public event Action INSTANT_UPGRADE
        {
            add { _instantUpgradeListener.Add(value); }
            remove { _instantUpgradeListener.Remove(value); }
        }

        /// <summary>
        /// Raised when _accelerateButton is clicked, by way of AccelerateHandler.
        /// </summary>
        public event Action ACCELERATE
        {
            add { _accelerateListener.Add(value); }
            remove { _accelerateListener.Remove(value); }
        }

        /// <summary>
        /// Raised when _cancelUpgradeButton is clicked, by way of CancelUpgradeHandler.
        /// </summary>
        public event Action CANCEL_UPGRADE
        {
            add { _cancelUpgradeListener.Add(value); }
            remove { _cancelUpgradeListener.Remove(value); }
        }

        /// <summary>
        /// Takes a requirement entity argument; it is raised only through OnAddResourceClick.
        /// </summary>
        public event Action<ItemRequirementEntity> ADD_RESOURCE
        {
            add { _addResourceListener.Add(value); }
            remove { _addResourceListener.Remove(value); }
        }

        /// <summary>
        /// Raised with the entity of the item requirement row whose CLICK fired.
        /// </summary>
        public event Action<ItemRequirementEntity> REQUIRENMENT_CLICK
        {
            add { _requirenmentClickListener.Add(value); }
            remove { _requirenmentClickListener.Remove(value); }
        }

        

        /// <summary>
        /// Gives code in the same assembly direct access to the button, alongside the UPGRADE
        /// event.
        /// </summary>
        internal Button UpgradeButton
        {
            get { return _upgradeButton; }
        }

        internal Button AccelerateButton
        {
            get { return _accelerateButton; }
        }

        /// <summary>
        /// Returns the BonusUpgradeItem components under the item grid, nested ones included, taken
        /// only from active objects in hierarchy order. Destroy takes effect at the end of the
        /// frame, so rows that SetItemRequirements just removed still appear here until then.
        /// </summary>
        internal BonusUpgradeItem[] GetItemRequirements()
        {
            return _gridLayoutItemRequirements.GetComponentsInChildren<BonusUpgradeItem>();
        }

        /// <summary>
        /// Awake runs once per component instance, so each assigned button gets exactly one
        /// listener; an unassigned button is skipped and its event never fires.
        /// </summary>
        private void Awake()
        {
            if (_upgradeButton != null)
            {
                _upgradeButton.onClick.AddListener(UpgradeHandler);
            }

            if (_instantUpgradeButton != null)
            {
                _instantUpgradeButton.onClick.AddListener(InstanceUpgradeHandler);
            }
            
            if (_accelerateButton != null)
            {
                _accelerateButton.onClick.AddListener(AccelerateHandler);
            }

            if (_cancelUpgradeButton != null)
            {
                _cancelUpgradeButton.onClick.AddListener(CancelUpgradeHandler);
            }
        }

        /// <summary>
        /// The sprite goes through GetSprite and SetSprite on the ImageOverride; without _icon the
        /// getter yields null and assignments are dropped.
        /// </summary>
        public AsyncSprite Icon
        {
            get
            {
                if (_icon != null)
                {
                    return _icon.GetSprite();
                }

                return null;
            }
            set
            {
                if (_icon != null)
                {
                    _icon.SetSprite(value);
                }
            }
        }

        public AsyncSprite IconMini
        {
            get
            {
                if ( _iconMini != null )
                {
                    return _iconMini.GetSprite();
                }

                return null;
            }
            set
            {
                if ( _iconMini != null )
                {
                    _iconMini.SetSprite( value );
                }
            }
        }

        /// <summary>
        /// Reports the mini icon's own activeSelf flag, so it can read true while a parent object
        /// is hidden.
        /// </summary>
        public bool ShowIconMini
        {
            get
            {
                if( _iconMini != null)
                {
                    return _iconMini.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if( _iconMini != null )
                {
                    _iconMini.gameObject.SetActive(value );
                }
            }
        }

        public bool IconGreyscaled
        {
            get
            {
                if (_iconShader != null)
                {
                    return !_iconShader.IsDisable;
                }

                return false;
            }
            set
            {
                if (_iconShader != null)
                {
                    _iconShader.IsDisable = value;
                }
            }
        }

        /// <summary>
        /// Each string property in this class writes through to a Text component's text; reading
        /// one back from an unassigned label gives string.Empty rather than the value last set.
        /// </summary>
        public string UpgradeResearchTitle
        {
            get
            {
                if (_upgradeResearchTitle != null)
                {
                    return _upgradeResearchTitle.text;
                }

                return string.Empty;
            }
            set
            {
                if (_upgradeResearchTitle != null)
                {
                    _upgradeResearchTitle.text = value;
                }
            }
        }

        public string ResearchRequirementsTitle
        {
            get
            {
                if (_researchRequirementsTitle != null)
                {
                    return _researchRequirementsTitle.text;
                }

                return string.Empty;
            }
            set
            {
                if (_researchRequirementsTitle != null)
                {
                    _researchRequirementsTitle.text = value;
                }
            }
        }

        /// <summary>
        /// Hiding this container hides the requirements title whatever ResearchRequirementsTitle
        /// holds.
        /// </summary>
        public bool RequirementsTitleEnable
        {
            get
            {
                if (_researchRequirementsTitleConainer != null)
                {
                    return _researchRequirementsTitleConainer.activeSelf;
                }

                return false;
            }
            set
            {
                if (_researchRequirementsTitleConainer != null)
                {
                    _researchRequirementsTitleConainer.SetActive(value);
                }
            }
        }

        public string AdditionalRewardTitle
        {
            get
            {
                if (_additionalRewardTitle != null)
                {
                    return _additionalRewardTitle.text;
                }

                return string.Empty;
            }
            set
            {
                if (_additionalRewardTitle != null)
                {
                    _additionalRewardTitle.text = value;
                }
            }
        }

        public string BonusName
        {
            get
            {
                if (_bonusNameText != null)
                {
                    return _bonusNameText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_bonusNameText != null)
                {
                    _bonusNameText.text = value;
                }
            }
        }
        
        public string BonusDescription
        {
            get
            {
                if (_desctiptionText != null)
                {
                    return _desctiptionText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_desctiptionText != null)
                {
                    _desctiptionText.text = value;
                }
            }
        }

        public string BonulLevelTitleText
        {
            get
            {
                if (_bonulLevelTitleText != null)
                {
                    return _bonulLevelTitleText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_bonulLevelTitleText != null)
                {
                    _bonulLevelTitleText.text = value;
                }
            }
        }

        public string BonulLevelValueText
        {
            get
            {
                if (_bonulLevelValueText != null)
                {
                    return _bonulLevelValueText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_bonulLevelValueText != null)
                {
                    _bonulLevelValueText.text = value;
                }
            }
        }

        public string UpgradeTimeText

        {
            get
            {
                if (_upgradeTimeText != null)
                {
                    return _upgradeTimeText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_upgradeTimeText != null)
                {
                    _upgradeTimeText.text = value;
                }
            }
        }


       public string UpgradeTimeTitle

        {
            get
            {
                if (_upgradeTimeTitleText != null)
                {
                    return _upgradeTimeTitleText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_upgradeTimeTitleText != null)
                {
                    _upgradeTimeTitleText.text = value;
                }
            }
        }

        public bool UpgradeButtonGrayscaled
        {
            get
            {
                if (_upgradeButtonShader != null)
                {
                    return !_upgradeButtonShader.IsDisable;
                }

                return false;
            }
            set
            {
                if (_upgradeButtonShader != null)
                {
                    _upgradeButtonShader.IsDisable = value; 
                }
            } 
        }

        public bool AccelerateButtonGrayscaled
        {
            get
            {
                if (_accelerateButtonShader != null)
                {
                    return _accelerateButtonShader.IsDisable;
                }

                return false;
            }
            set
            {
                if (_accelerateButtonShader != null)
                {
                    _accelerateButtonShader.IsDisable = value;
                }
            }
        }

        /// <summary>
        /// Reads and writes _instantUpgradeText, the price label, which is separate from
        /// InstanceUpgradeTitle and InstantUpgradeButtonText.
        /// </summary>
        public string InstanceUpgradePrice
        {
            get
            {
                if (_instantUpgradeText != null)
                {
                    return _instantUpgradeText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_instantUpgradeText != null)
                {
                    _instantUpgradeText.text = value;
                }
            }
        }

        public AsyncSprite InstanceUpgradeIconSprite
        {
            get
            {
                if (_instantUpgradeIcon != null)
                {
                    return _instantUpgradeIcon.GetSprite();
                }

                return null;
            }
            set
            {
                if (_instantUpgradeIcon != null)
                {
                    _instantUpgradeIcon.SetSprite(value);
                }
            }
        }

        public string InstanceUpgradeTitle
        {
            get
            {
                if (_instantUpgradeTitleText != null)
                {
                    return _instantUpgradeTitleText.text;
                }

                return string.Empty;
            }
            set
            {
                if (_instantUpgradeTitleText != null)
                {
                    _instantUpgradeTitleText.text = value;
                }
            }
        }

        public string UpgradeButtonText
        {
            get
            {
                if (_upgradeButtonLabel != null)
                {
                    return _upgradeButtonLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_upgradeButtonLabel != null)
                {
                    _upgradeButtonLabel.text = value;
                }
            }
        }

        public string InstantUpgradeButtonText
        {
            get
            {
                if (_instantUpgradeButtonLabel != null)
                {
                    return _instantUpgradeButtonLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_instantUpgradeButtonLabel != null)
                {
                    _instantUpgradeButtonLabel.text = value;
                }
            }
        }

        public string AccelerateButtonText
        {
            get
            {
                if (_accelerateButtonLabel != null)
                {
                    return _accelerateButtonLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_accelerateButtonLabel != null)
                {
                    _accelerateButtonLabel.text = value;
                }
            }
        }

        public AsyncSprite AccelerateButtonSprite
        {
            get
            {
                if (_accelerateButtonImage != null)
                {
                    return _accelerateButtonImage.GetSprite();
                }

                return null;
            }
            set
            {
                if (_accelerateButtonImage != null)
                {
                    _accelerateButtonImage.SetSprite(value);
                }
            }
        }

        public string CancelUpgradeButtonText
        {
            get
            {
                if (_cancelUpgradeButtonLabel != null)
                {
                    return _cancelUpgradeButtonLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_cancelUpgradeButtonLabel != null)
                {
                    _cancelUpgradeButtonLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Toggles the horizontal group holding both resource columns at once.
        /// </summary>
        public bool ResoursesContainerEnabled
        {
            get
            {
                if (_resourceRequirementsContainer != null)
                {
                    return _resourceRequirementsContainer.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if (_resourceRequirementsContainer != null)
                {
                    _resourceRequirementsContainer.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// While the grid is hidden, GetComponentsInChildren finds none of its items, because it
        /// skips objects that are inactive in the hierarchy; GetItemRequirements then returns
        /// nothing and SetItemRequirements sees no rows to reuse.
        /// </summary>
        public bool RequirementsContainerEnabled
        {
            get
            {
                if (_gridLayoutItemRequirements != null)
                {
                    return _gridLayoutItemRequirements.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if (_gridLayoutItemRequirements != null)
                {
                    _gridLayoutItemRequirements.gameObject.SetActive(value);
                }
            }
        }


        public bool TimePriceContainerEnabled
        {
            get
            {
                if (_timePriceContainer != null)
                {
                    return _timePriceContainer.activeSelf;
                }

                return false;
            }
            set
            {
                if (_timePriceContainer != null)
                {
                    _timePriceContainer.SetActive(value);
                }
            }
        }

        public bool AdditionalRewardEnabled
        {
            get
            {
                if (_additionalRewardContainer != null)
                {
                    return _additionalRewardContainer.activeSelf;
                }

                return false;
            }
            set
            {
                if (_additionalRewardContainer != null)
                {
                    _additionalRewardContainer.SetActive(value);
                }
            }
        }

		/// <summary>
		/// Both sliders start at 0 and end at maxLevel. For example, currentLevel 3, nextLevel 4
		/// and maxLevel 10 put the first slider at 3 of 10 and the second at 4 of 10, so the gap
		/// between them shows the gain from the upgrade.
		/// </summary>
		public void SetBonusProgress(float currentLevel, float nextLevel, float maxLevel, string currentLevelBuffText, string nextLevelBuffText)
		{
			if (_bonusLevelSlider != null)
			{
				_bonusLevelSlider.minValue = 0;
				_bonusLevelSlider.maxValue = maxLevel;
				_bonusLevelSlider.value = currentLevel;
			}

			if (_bonusNextLevelSlider != null)
			{
				_bonusNextLevelSlider.minValue = 0;
				_bonusNextLevelSlider.maxValue = maxLevel;
				_bonusNextLevelSlider.value = nextLevel;
			}

			if (_bonusPercentCurrentValueText != null)
			{
				_bonusPercentCurrentValueText.text = currentLevelBuffText;
			}

			if (_bonusPercentNextValueText != null)
			{
				_bonusPercentNextValueText.text = nextLevelBuffText;
			}

			if (_bonusPercentPlusText != null)
			{
				// The plus sign shows only when nextLevelBuffText differs from string.Empty; null
				// counts as different, so passing null still shows the plus.
				_bonusPercentPlusText.gameObject.SetActive(nextLevelBuffText != string.Empty);
			}
		}

        /// <summary>
        /// Sets only the slider range, the slider value and the value label; the title and the
        /// container visibility are set separately through ResearchProgressTitle and
        /// ShowResearchProgress.
        /// </summary>
        public void SetResearchProgress(float min, float max, float value, string text)
        {
            if (_researchProgressSlider != null)
            {
                _researchProgressSlider.minValue = min;
                _researchProgressSlider.maxValue = max;
                _researchProgressSlider.value = value;
            }

            if (_researchProgressValue != null)
            {
                _researchProgressValue.text = text;
            }
        }

        public bool ShowResearchProgress
        {
            get
            {
                if (_researchProgressContainer != null)
                {
                    return _researchProgressContainer.activeSelf;
                }

                return false;
            }
            set
            {
                if (_researchProgressContainer != null)
                {
                    _researchProgressContainer.SetActive(value);
                }
            }
        }

        public string ResearchProgressTitle
        {
            get
            {
                if (_researchProgressTitle != null)
                {
                    return _researchProgressTitle.text;
                }

                return string.Empty;
            }
            set
            {
                if (_researchProgressTitle != null)
                {
                    _researchProgressTitle.text = value;
                }
            }
        }

        /// <summary>
        /// Deals requirements into the two columns by position, reusing existing rows in each
        /// column before creating new ones, then hides and disposes whatever rows each column has
        /// left over.
        /// </summary>
        public void SetResourceRequirements(List<ResourceRequirementEntity> requirements)
        {
            // These arrays are a snapshot of the rows that already exist. The lists below also
            // receive newly created rows, but the arrays do not, so DestroyResourses touches only
            // pre-existing rows.
            var lefts = _resourceRequirementsLeft.GetComponentsInChildren<BonusUpgradeResource>();
            var rights = _resourceRequirementsRight.GetComponentsInChildren<BonusUpgradeResource>();

            var lefts_list = new List<BonusUpgradeResource>(lefts);
            var rights_list = new List<BonusUpgradeResource>(rights);

            // A null list counts as empty, so every existing row in both columns ends up hidden.
            var count = requirements != null ? requirements.Count : 0;
            var indexLeft = 0;
            var indexRight = 0;

            for (int i = 0; i < count; i++)
            {
                // Within bounds this returns the same element as the indexer. A null entry is
                // logged and skipped, but it still uses up its parity slot, so the columns can
                // become uneven.
                var requirement = requirements.ElementAtOrDefault(i);
                if (requirement == null)
                {
                    MVC.Log.Exception(new NullReferenceException("requirement == null"));
                    continue;
                }

                // Even positions go left and odd positions go right: with five requirements,
                // positions 0, 2 and 4 fill left rows 0 to 2, and positions 1 and 3 fill right
                // rows 0 and 1.
                var isRight = (i % 2 == 0) == false;

                if (isRight)
                {
                    SetResource(requirement, rights_list, _resourceRequirementsRight, indexRight);
					++indexRight;
                }
                else
                {
                    SetResource(requirement, lefts_list, _resourceRequirementsLeft, indexLeft);
					++indexLeft;
                }
            }

            // indexLeft and indexRight now count the rows used in each column, so only rows from
            // those indices onward are hidden. With the five-item example, left rows from 3 on and
            // right rows from 2 on are hidden.
            DestroyResourses(lefts, indexLeft);
            DestroyResourses(rights, indexRight);
        }

        /// <summary>
        /// Deactivates and disposes each row from index to the end without destroying it, and does
        /// nothing when index is at least array.Length. Later calls collect only active children,
        /// so rows hidden here are not reused, and new rows are instantiated instead.
        /// </summary>
        public void DestroyResourses(BonusUpgradeResource[] array, int index)
        {
            for (; index < array.Length; index++)
            {
                array[index].gameObject.SetActive(false);
                array[index].Dispose();
            }
        }

        /// <summary>
        /// Requires index to be no greater than children.Count. When the two are equal, the new
        /// component is appended at exactly position index; SetResourceRequirements keeps this true
        /// by advancing each column's index by one per call.
        /// </summary>
        public void SetResource(ResourceRequirementEntity resourceRequirement, List<BonusUpgradeResource> children, VerticalLayoutGroup container, int index)
        {
            if (children.Count <= index)
            {
                var go = Instantiate(_resourceRequirementPrefab);
                if (go != null)
                {
                    var component = go.GetComponent<BonusUpgradeResource>();
                    if (component != null)
                    {
                        // Passing false keeps the prefab's local position, rotation and scale
                        // under the layout group, instead of preserving its world placement.
                        component.transform.SetParent(container.transform, false);
                        children.Add(component);
                    }
                    else
                    {
                        MVC.Log.Exception(new NullReferenceException("[BonusUpgradeView][SetResourceRight] Error create prefab"));
                    }
                }
            }
            else
            {
                // A reused row is disposed before SetData gets new values, so nothing from its
                // previous requirement carries over.
                children[index].Dispose();
            }

            children[index].SetData(resourceRequirement);
            // Activation covers both new and reused rows, so every filled row ends up visible.
            children[index].gameObject.SetActive(true);
        }

        /// <summary>
        /// Pairs requirements with grid rows by index. With 2 existing rows and 5 requirements,
        /// rows 0 and 1 are reused and 3 are created. With 5 existing rows and 2 requirements, rows
        /// 0 and 1 are reused and rows 2 to 4 are destroyed.
        /// </summary>
        public void SetItemRequirements(List<ItemRequirementEntity> requirements)
        {
            var children = _gridLayoutItemRequirements.GetComponentsInChildren<BonusUpgradeItem>();
            var list = new List<BonusUpgradeItem>(children);
            var count = requirements != null ? requirements.Count : 0;

            int i = 0;
            for (; i < count; i++)
            {
                if (list.Count <= i)
                {
                    // Only reached when i equals list.Count, so the appended component lands at
                    // position i.
                    var go = Instantiate(_itemRequirementPrefab);
                    if (go != null)
                    {
                        var component = go.GetComponent<BonusUpgradeItem>();
                        if (component != null)
                        {
                            component.transform.SetParent(_gridLayoutItemRequirements.transform, false);
                            list.Add(component);
                        }
                        else
                        {
                            Debug.Log("[BonusUpgradeView][SetItemRequirements] Error create prefab");
                            continue;
                        }
                    }
                }
                else
                {
                    list[i].Dispose();
                }

                list[i].SetData(requirements[i]);
                // Every filled row, reused ones included, gets OnRequirementClick added to its
                // CLICK on each call.
                list[i].CLICK += OnRequirementClick;
            }

            // i now equals count, so only the pre-existing rows past the last requirement are
            // destroyed; a null or empty list destroys them all. Unity carries out Destroy at the
            // end of the frame.
            for (; i < children.Length; i++)
            {
                Destroy(children[i].gameObject);
            }
        }

        /// <summary>
        /// Follows the same reuse, create and destroy pattern as SetItemRequirements, with no click
        /// wiring, and it forces each new row's local scale to one.
        /// </summary>
        public void SetRewars(List<RewardEntity> rewards)
        {
            var children = _gridLayoutReward.GetComponentsInChildren<BonusUpgradeReward>();
            var list = new List<BonusUpgradeReward>(children);
            var count = rewards != null ? rewards.Count : 0;

            int i = 0;
            for (; i < count; i++)
            {
                if (list.Count <= i)
                {
                    var go = Instantiate(_rewardItemPrefab);
                    if (go != null)
                    {
                        var component = go.GetComponent<BonusUpgradeReward>();
                        if (component != null)
                        {
                            component.transform.SetParent(_gridLayoutReward.transform, false);
                            component.transform.localScale = Vector3.one; // for fix ItemContainer scale with prefab - rewards
                            list.Add(component);
                        }
                        else
                        {
                            Debug.Log("[BonusUpgradeView][SetRequirements] Error create prefab");
                            continue;
                        }
                    }
                }
                else
                {
                    list[i].Dispose();
                }

                list[i].SetData(rewards[i]);
            }

            for (; i < children.Length; i++)
            {
                Destroy(children[i].gameObject);
            }
        }

        

        

        /// <summary>
        /// Clears texts, icons and both level sliders, including the inherited TitleLabel. It
        /// leaves requirement and reward rows, container and icon visibility, button labels for
        /// accelerate and cancel, and the research progress untouched.
        /// </summary>
        public void Dispose()
        {
            TitleLabel = string.Empty;
            BonusName = string.Empty;
            BonusDescription = string.Empty;
            Icon = null;
            UpgradeResearchTitle = string.Empty;            
            ResearchRequirementsTitle = string.Empty;
            AdditionalRewardTitle = string.Empty;
            UpgradeTimeTitle = string.Empty;
            InstanceUpgradeTitle = string.Empty;
            UpgradeTimeText = string.Empty;
            InstanceUpgradePrice = string.Empty;
            InstanceUpgradeIconSprite = null;
            UpgradeButtonText = string.Empty;
            InstantUpgradeButtonText = string.Empty;
            // Zero for every level argument collapses both sliders to an empty 0..0 range, and the
            // empty next text hides the plus sign.
            SetBonusProgress(0, 0, 0, string.Empty, string.Empty);
        }

        /// <summary>
        /// Target of _cancelUpgradeButton's onClick as wired in Awake; it raises CANCEL_UPGRADE
        /// with no arguments.
        /// </summary>
        private void CancelUpgradeHandler()
        {
            _cancelUpgradeListener.Invoke();
        }

        private void AccelerateHandler()
        {
            _accelerateListener.Invoke();
        }

        /// <summary>
        /// Target of _instantUpgradeButton's onClick; it raises INSTANT_UPGRADE.
        /// </summary>
        private void InstanceUpgradeHandler()
        {
            _instantUpgradeListener.Invoke();
        }

        private void UpgradeHandler()
        {
            _upgradeListener.Invoke();
        }


        /// <summary>
        /// Passes the clicked requirement entity on to ADD_RESOURCE subscribers.
        /// </summary>
        private void OnAddResourceClick(ItemRequirementEntity data)
        {
            _addResourceListener.Invoke(data);
        }

        /// <summary>
        /// Handler attached to each item row's CLICK by SetItemRequirements; it passes the entity
        /// on to REQUIRENMENT_CLICK subscribers.
        /// </summary>
        private void OnRequirementClick(ItemRequirementEntity data)
        {
            _requirenmentClickListener.Invoke(data);
        }
    }
}
