/*
 * Drives a skills window made of Unity UI components assigned in the inspector. A caller pushes a
 * HeroSkillsWindowEntity through SetData, adds requirement entries with AddLink, removes them with
 * Clear, and subscribes to OnOpenItemClick and OnUpgradeClick. Every property except Id
 * null-checks its component, so a missing reference turns the setter into a no-op and makes the
 * getter return an empty string, zero, false or null. Clicks travel from the upgrade button or a
 * link view into private handlers, which forward them through OneListener holders. The upgrade
 * click carries the Id stored by SetData. Dispose puts the displayed values back to empty or zero.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// The IDisposable part only resets displayed values. Removing link entries and destroying the
    /// window are separate steps, done by Clear and Destroy.
    /// </summary>
    public class HeroSkillsWindowView : BaseWindowView, IDisposable
    {
        #region Private members

        /// <summary>
        /// Inspector-assigned references. Any of them may be left empty for the properties, because
        /// each property tests its reference before use.
        /// </summary>
        [SerializeField] private TextOverride _windowTitleText;
        [SerializeField] private Text _secondTitleLabel;
        [SerializeField] private ImageOverride _leafImage;
        [SerializeField] private ImageOverride _leafMiniImage;
        [SerializeField] private Text _leafProgressTitleLabel;
        [SerializeField] private Text _leafProgressValueLabel;
        [SerializeField] private Slider _leafProgressSlider;
        /// <summary>
        /// Switcher for the main card image, driven through GreyscaleImage.
        /// </summary>
        [SerializeField] private ShaderSwitcher _shader;
        [SerializeField] private Text _cardNameLabel;
        [SerializeField] private Text _cardDescriptionLabel;
        [SerializeField] private Text _progressCurrentLevelLabel;
        [SerializeField] private Text _progressNextLevelLabel;
        [SerializeField] private Slider _progressCurrentLevelSlider;
        [SerializeField] private Slider _progressNextLevelSlider;
        [SerializeField] private Button _upgradeButton;
        /// <summary>
        /// Separate switcher for the upgrade button, driven through GreyscaleButton rather than by
        /// SetData.
        /// </summary>
        [SerializeField] private ShaderSwitcher _upgradeButtonShader;
        [SerializeField] private Text _upgradeButtonLabel;
        [SerializeField] private GameObject _errorContainer;
        [SerializeField] private Image _errorImage;
        [SerializeField] private Text _errorTextLabel;
        /// <summary>
        /// Cloned once per AddLink call. The prefab must carry a HeroSkillsWindowLinkView component
        /// for the clone to be parented and wired.
        /// </summary>
        [SerializeField] private GameObject _requirementPrefab;
        /// <summary>
        /// Parent of the link clones and the root that ClearLinks searches. AddLink and ClearLinks
        /// use it directly, so it must be assigned before either runs.
        /// </summary>
        [SerializeField] private Transform _container;
        [SerializeField] private GameObject _containerTitle;
        [SerializeField] private Text _containerTitleLabel;
        [SerializeField] private GameObject _avaliableSkillsContainer;
        [SerializeField] private GameObject _upgradeContainer;
        [SerializeField] private Text _skillPriceLabel;
        [SerializeField] private Image _skillPriceIcon;
        [SerializeField] private Text _scoreTitleLabel;
        [SerializeField] private Image _scoreIcon;
        [SerializeField] private Text _scoreCountLabel;
        private bool _showErrror;

        /// <summary>
        /// Subscribers live in OneListener holders. The public events only add to or remove from
        /// them, and the private click handlers invoke them.
        /// </summary>
        private readonly OneListener<HeroSkillsWindowLinkEntity> _onOpenItemClick = new OneListener<HeroSkillsWindowLinkEntity>();
        private readonly OneListener<int> _onUpgrade = new OneListener<int>();
        #endregion

        #region Public members

        /// <summary>
        /// Raised with the entity of the link view the user clicked, relayed unchanged by
        /// OnRequirementItemClick.
        /// </summary>
        public event Action<HeroSkillsWindowLinkEntity> OnOpenItemClick
        {
            add
            {
                _onOpenItemClick.Add(value);
            }

            remove
            {
                _onOpenItemClick.Remove(value);
            }
        }

        /// <summary>
        /// Raised with the Id as it is at click time. After Dispose this is -1.
        /// </summary>
        public event Action<int> OnUpgradeClick
        {
           add
            {
                _onUpgrade.Add(value);
            }

            remove
            {
                _onUpgrade.Remove(value);
            }
        }
        #endregion

        #region MonoBehavior

        /// <summary>
        /// The click listener is attached on enable and detached on disable. A window that is
        /// hidden and shown again therefore holds a single listener, not one per showing.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (_upgradeButton != null)
            {
                _upgradeButton.onClick.AddListener(OnUpgrade);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (_upgradeButton != null)
            {
                _upgradeButton.onClick.RemoveListener(OnUpgrade);
            }
        }
        #endregion

        #region Public methodes

        /// <summary>
        /// Copies each entity field onto its matching property, so what appears on screen comes
        /// from the null-checked setters. Title, price, score, container toggles and
        /// GreyscaleButton are not touched here and must be set through their own properties.
        /// </summary>
        public void SetData(HeroSkillsWindowEntity data)
        {
            SecondTitle = data.SecondTitle;

            LeafImage = data.LeafImage;
            LeafMiniImage = data.LeafMiniImage;
            ShowLeafMiniImage = data.ShowLeafMiniImage;
            LeafProgressTitle = data.LeafProgressTitle;

            LeafProgressText = data.LeafProgressText;
            // Min and Max are assigned before Value because a Unity Slider clamps its value to the
            // current range. After Dispose the range is 0 to 0, so setting value 5 first would
            // store 0, while setting max 10 first keeps 5.
            LeafProgressMin = data.LeafProgressMin;
            LeafProgressMax = data.LeafProgressMax;
            LeafProgressValue = data.LeafProgressValue;

            GreyscaleImage = data.GreyscaleImage;

            CardName = data.CardName;
            CardDescription = data.CardDescription;

            ProgressCurrentLevelText = data.ProgressCurrentLevelText;
            ProgressNextLevelText = data.ProgressNextLevelText;
            // The same range-before-value order applies to both level sliders.
            ProgressCurrentLevelMin = data.ProgressCurrentLevelMin;
            ProgressCurrentLevelMax = data.ProgressCurrentLevelMax;
            ProgressCurrentLevelValue = data.ProgressCurrentLevelValue;

            ProgressNextLevelMin = data.ProgressNextLevelMin;
            ProgressNextLevelMax = data.ProgressNextLevelMax;
            ProgressNextLevelValue = data.ProgressNextLevelValue;

            UpgradeButtonText = data.UpgradeButtonText;

            ErrorSprite = data.ErrorSprite;
            // The error container's visibility and its text are set independently. The text is
            // written even when the container is hidden.
            ShowError = data.ShowError;
            ErrorText = data.ErrorText;
            ContainerTitleText = data.ContainerTitleText;
            // Id is stored here and later read by OnUpgrade, so an upgrade click reports whichever
            // entity was set most recently.
            Id = data.Id;
        }

        /// <summary>
        /// Each call adds one more entry. Run Clear first to replace the list rather than append to
        /// it.
        /// </summary>
        public void AddLink(HeroSkillsWindowLinkEntity data)
        {
            GameObject link = GameObject.Instantiate(_requirementPrefab);

            if (link != null)
            {
                HeroSkillsWindowLinkView view = link.GetComponent<HeroSkillsWindowLinkView>();

                if (view != null)
                {
                    // Passing false keeps the clone's prefab-local position, rotation and scale
                    // relative to the container instead of preserving its world placement.
                    view.transform.SetParent(_container.transform, false);
                    view.SetData(data);
                    // ClearLinks removes this same subscription before it destroys the clone.
                    view.OnButtonClick += OnRequirementItemClick;
                }
                else
                {
                    // A clone without the view component is only logged. It is neither parented
                    // under the container nor wired to clicks.
                    MVC.Log.Exception(new NullReferenceException());
                }
            }
        }

        /// <summary>
        /// Removes the link entries created by AddLink and leaves every other displayed value as it
        /// is.
        /// </summary>
        public void Clear()
        {
            ClearLinks();
        }

        /// <summary>
        /// Resets most values that SetData writes to empty, null, false or zero. Link entries and
        /// the GameObject stay in place.
        /// </summary>
        public void Dispose()
        {
            // An upgrade click after this reports -1 until SetData supplies a new Id.
            Id = -1;
            SecondTitle = string.Empty;

            LeafImage = null;
            LeafMiniImage = null;
            ShowLeafMiniImage = false;
            LeafProgressTitle = string.Empty;

            LeafProgressText = string.Empty;
            // With Min, Max and Value all at zero the slider range collapses to one point. This is
            // why SetData must widen the range before setting a value.
            LeafProgressMin = 0;
            LeafProgressMax = 0;
            LeafProgressValue = 0;

            GreyscaleImage = false;

            CardName = string.Empty;
            CardDescription = string.Empty;

            ProgressCurrentLevelText = string.Empty;
            ProgressNextLevelText = string.Empty;
            ProgressCurrentLevelMin = 0;
            ProgressCurrentLevelMax = 0;
            ProgressCurrentLevelValue = 0;

            ProgressNextLevelMin = 0;
            ProgressNextLevelMax = 0;
            ProgressNextLevelValue = 0;

            UpgradeButtonText = string.Empty;

            ErrorSprite = null;
            ShowError = false;
            ErrorText = string.Empty; 
        }

        /// <summary>
        /// Destroys this view's GameObject along with any children it holds.
        /// </summary>
        public void Destroy()
        {
            GameObject.DestroyObject(this.gameObject);
        }
        #endregion

        #region Accesors

        /// <summary>
        /// Identifier passed to OnUpgradeClick. SetData sets it and Dispose sets it to -1.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// SetData does not set the window heading, so callers assign it separately.
        /// </summary>
        public string Title
        {
            get
            {
                if(_windowTitleText != null)
                {
                    return _windowTitleText.text;
                }

                return string.Empty;
            }

            set
            {
                if (_windowTitleText != null)
                {
                    _windowTitleText.text = value;
                }
            }
        }

        public string SecondTitle
        {
            get
            {
                if (_secondTitleLabel != null)
                {
                    return _secondTitleLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_secondTitleLabel != null)
                {
                    _secondTitleLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Write-only. The sprite is handed to the image's SetSprite, and there is no getter to
        /// read it back.
        /// </summary>
        public AsyncSprite LeafImage
        {
            set
            {
                if (_leafImage != null)
                {
                    _leafImage.SetSprite(value);
                }
            }
        }

        public AsyncSprite LeafMiniImage
        {
            set
            {
                if (_leafMiniImage != null)
                {
                    _leafMiniImage.SetSprite(value);
                }
            }
        }

        /// <summary>
        /// Toggles the mini image's own GameObject. The getter reads activeSelf, so it reports the
        /// local flag even when a parent is inactive.
        /// </summary>
        public bool ShowLeafMiniImage
        {
            get
            {
                if (_leafMiniImage != null)
                {
                    return _leafMiniImage.gameObject.activeSelf;
                }

                return false;
            }

            set
            {
                if (_leafMiniImage != null)
                {
                    _leafMiniImage.gameObject.SetActive(value);
                }
            }
        }

        public string LeafProgressTitle
        {
            get
            {
                if (_leafProgressTitleLabel != null)
                {
                    return _leafProgressTitleLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_leafProgressTitleLabel != null)
                {
                    _leafProgressTitleLabel.text = value;
                }
            }
        }

        public string LeafProgressText
        {
            get
            {
                if (_leafProgressValueLabel != null)
                {
                    return _leafProgressValueLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_leafProgressValueLabel != null)
                {
                    _leafProgressValueLabel.text = value;
                }
            }
        }

        /// <summary>
        /// These are exposed as int over a float slider. The setter widens the int, and the getter
        /// truncates toward zero, so a slider value of 2.7 reads back as 2.
        /// </summary>
        public int LeafProgressMin
        {
            get
            {
                if (_leafProgressSlider != null)
                {
                    return (int)_leafProgressSlider.minValue;
                }

                return 0;
            }

            set
            {
                if (_leafProgressSlider != null)
                {
                    _leafProgressSlider.minValue = value;
                }
            }
        }

        public int LeafProgressMax
        {
            get
            {
                if (_leafProgressSlider != null)
                {
                    return (int)_leafProgressSlider.maxValue;
                }

                return 0;
            }

            set
            {
                if (_leafProgressSlider != null)
                {
                    _leafProgressSlider.maxValue = value;
                }
            }
        }

        /// <summary>
        /// Like Min and Max, this drops the fraction on read. Unity clamps an assigned value into
        /// the slider's current range.
        /// </summary>
        public int LeafProgressValue
        {
            get
            {
                if (_leafProgressSlider != null)
                {
                    return (int)_leafProgressSlider.value;
                }

                return 0;
            }

            set
            {
                if (_leafProgressSlider != null)
                {
                    _leafProgressSlider.value = value;
                }
            }
        }

        /// <summary>
        /// Passes the flag straight to the switcher's IsDisable. When no switcher is assigned, the
        /// getter reports true.
        /// </summary>
        public bool GreyscaleImage
        {
            get
            {
                if (_shader != null)
                {
                    return !_shader.IsDisable;
                }

                return true;
            }

            set
            {
                if (_shader != null)
                {
                    _shader.IsDisable = value;
                }
            }
        }

        public string CardName
        {
            get
            {
                if (_cardNameLabel != null)
                {
                    return _cardNameLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_cardNameLabel != null)
                {
                    _cardNameLabel.text = value;
                }
            }
        }

        public string CardDescription
        {
            get
            {
                if (_cardDescriptionLabel != null)
                {
                    return _cardDescriptionLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_cardDescriptionLabel != null)
                {
                    _cardDescriptionLabel.text = value;
                }
            }
        }

        public string ProgressCurrentLevelText
        {
            get
            {
                if (_progressCurrentLevelLabel != null)
                {
                    return _progressCurrentLevelLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_progressCurrentLevelLabel != null)
                {
                    _progressCurrentLevelLabel.text = value;
                }
            }
        }

        public string ProgressNextLevelText
        {
            get
            {
                if (_progressNextLevelLabel != null)
                {
                    return _progressNextLevelLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_progressNextLevelLabel != null)
                {
                    _progressNextLevelLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Unlike the leaf slider, the level sliders keep float precision, so fractional progress
        /// is shown as given.
        /// </summary>
        public float ProgressCurrentLevelMin
        {
            get
            {
                if (_progressCurrentLevelSlider != null)
                {
                    return _progressCurrentLevelSlider.minValue;
                }

                return 0.0f;
            }

            set
            {
                if (_progressCurrentLevelSlider != null)
                {
                    _progressCurrentLevelSlider.minValue = value;
                }
            }
        }

        public float ProgressCurrentLevelMax
        {
            get
            {
                if (_progressCurrentLevelSlider != null)
                {
                    return _progressCurrentLevelSlider.maxValue;
                }

                return 0.0f;
            }

            set
            {
                if (_progressCurrentLevelSlider != null)
                {
                    _progressCurrentLevelSlider.maxValue = value;
                }
            }
        }

        public float ProgressCurrentLevelValue
        {
            get
            {
                if (_progressCurrentLevelSlider != null)
                {
                    return _progressCurrentLevelSlider.value;
                }

                return 0.0f;
            }

            set
            {
                if (_progressCurrentLevelSlider != null)
                {
                    _progressCurrentLevelSlider.value = value;
                }
            }
        }

        /// <summary>
        /// Same contract as the current-level slider, applied to a second slider whose range
        /// SetData also sets before its value.
        /// </summary>
        public float ProgressNextLevelMin
        {
            get
            {
                if (_progressNextLevelSlider != null)
                {
                    return _progressNextLevelSlider.minValue;
                }

                return 0.0f;
            }

            set
            {
                if (_progressNextLevelSlider != null)
                {
                    _progressNextLevelSlider.minValue = value;
                }
            }
        }

        public float ProgressNextLevelMax
        {
            get
            {
                if (_progressNextLevelSlider != null)
                {
                    return _progressNextLevelSlider.maxValue;
                }

                return 0.0f;
            }

            set
            {
                if (_progressNextLevelSlider != null)
                {
                    _progressNextLevelSlider.maxValue = value;
                }
            }
        }

        public float ProgressNextLevelValue
        {
            get
            {
                if (_progressNextLevelSlider != null)
                {
                    return _progressNextLevelSlider.value;
                }

                return 0.0f;
            }

            set
            {
                if (_progressNextLevelSlider != null)
                {
                    _progressNextLevelSlider.value = value;
                }
            }
        }

        /// <summary>
        /// Writing true sets the button switcher's IsDisable to false, and the getter inverts it
        /// back, so a written value reads back unchanged. With no switcher the getter returns
        /// false.
        /// </summary>
        public bool GreyscaleButton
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
                    _upgradeButtonShader.IsDisable = !value;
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

        /// <summary>
        /// Write-only, like the leaf images.
        /// </summary>
        public AsyncSprite ErrorSprite
        {
            set
            {
                if (_errorImage != null)
                {
                    _errorImage.SetSprite(value);
                }
            }
        }

        /// <summary>
        /// Shows or hides the whole error container. The getter reads the container's activeSelf.
        /// </summary>
        public bool ShowError
        {
            get
            {
                if (_errorContainer != null)
                {
                    return _errorContainer.activeSelf;
                }

                return false;
            }

            set
            {
                if (_errorContainer != null)
                {
                    _errorContainer.SetActive(value);
                }
            }
        }

        public string ErrorText
        {
            get
            {
                if (_errorTextLabel != null)
                {
                    return _errorTextLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_errorTextLabel != null)
                {
                    _errorTextLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Set only through this property. Neither SetData nor Dispose touches it, so it keeps its
        /// value across both.
        /// </summary>
        public string SkillPriceLabel
        {
            get
            {
                if (_skillPriceLabel != null)
                {
                    return _skillPriceLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_skillPriceLabel != null)
                {
                    _skillPriceLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Unlike the leaf and error images, this one can be read back through GetSprite. Without
        /// an image the getter returns null.
        /// </summary>
        public AsyncSprite SkillPriceIcon
        {
            get
            {
                if (_skillPriceIcon != null)
                {
                    return _skillPriceIcon.GetSprite();
                }

                return null;
            }
            set
            {
                if(_skillPriceIcon != null)
                {
                    _skillPriceIcon.SetSprite(value);
                }
            }
        }

        /// <summary>
        /// Like the price, the score title, icon and count are left alone by SetData and Dispose.
        /// </summary>
        public string ScoreTitleText
        {
            get
            {
                if (_scoreTitleLabel != null)
                {
                    return _scoreTitleLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_scoreTitleLabel != null)
                {
                    _scoreTitleLabel.text = value;
                }
            }
        }

        public AsyncSprite ScoreIcon
        {
            get
            {
                if(_scoreIcon != null)
                {
                    return _scoreIcon.GetSprite();
                }

                return null;
            }
            set
            {
                if(_scoreIcon != null)
                {
                    _scoreIcon.SetSprite(value);
                }
            }
        }

        public string ScoreCountText
        {
            get
            {
                if (_scoreCountLabel != null)
                {
                    return _scoreCountLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_scoreCountLabel != null)
                {
                    _scoreCountLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Hides or shows the link container's GameObject. The link instances stay alive and keep
        /// their subscriptions, so hiding is not the same as Clear.
        /// </summary>
        public bool ContainerEnable
        {
            get
            {
                if (_container != null)
                {
                    return _container.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if (_container != null)
                {
                    _container.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Toggled separately from the container itself, so the title and the list can be shown or
        /// hidden independently.
        /// </summary>
        public bool ContainerTitleEnable
        {
            get
            {
                if (_containerTitle != null)
                {
                    return _containerTitle.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if (_containerTitle != null)
                {
                    _containerTitle.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Written by SetData but not reset by Dispose, so the last title stays until the next
        /// SetData.
        /// </summary>
        public string ContainerTitleText
        {
            get
            {
                if (_containerTitleLabel != null)
                {
                    return _containerTitleLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_containerTitleLabel != null)
                {
                    _containerTitleLabel.text = value;
                }
            }
        }

        /// <summary>
        /// This section and the upgrade section are toggled independently. Nothing here keeps them
        /// exclusive, so callers choose the combination.
        /// </summary>
        public bool AvaliableSkillsContainerEnable
        {
            get
            {
                if (_avaliableSkillsContainer != null)
                {
                    return _avaliableSkillsContainer.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if (_avaliableSkillsContainer != null)
                {
                    _avaliableSkillsContainer.gameObject.SetActive(value);
                }
            }
        }

        public bool UpgradeContainerEnable
        {
            get
            {
                if (_upgradeContainer != null)
                {
                    return _upgradeContainer.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if (_upgradeContainer != null)
                {
                    _upgradeContainer.gameObject.SetActive(value);
                }
            }
        }
        #endregion

        #region Private methodes

        private void ClearLinks()
        {
            // The true argument includes inactive link views, so entries in a hidden part of the
            // container are removed as well.
            HeroSkillsWindowLinkView[] allLinks = _container.GetComponentsInChildren<HeroSkillsWindowLinkView>(true);
            List<HeroSkillsWindowLinkView> linkList = new List<HeroSkillsWindowLinkView>(allLinks);

            for (int i = 0; i < linkList.Count; i++)
            {
                HeroSkillsWindowLinkView link = linkList[i];

                if (link != null)
                {
                    link.Dispose();
                    // Unity's Destroy takes effect at the end of the frame, so the link still
                    // exists briefly. Removing the handler first stops it from relaying clicks in
                    // the meantime.
                    link.OnButtonClick -= OnRequirementItemClick;
                    GameObject.Destroy(link.gameObject);
                }
            }
        }

        /// <summary>
        /// Reads Id at click time, so a SetData between showing and clicking changes which id
        /// subscribers receive.
        /// </summary>
        private void OnUpgrade()
        {
            if(_onUpgrade != null)
            {
                _onUpgrade.Invoke(Id);
            }
        }

        /// <summary>
        /// Relays the clicked link's entity unchanged to OnOpenItemClick subscribers.
        /// </summary>
        private void OnRequirementItemClick(HeroSkillsWindowLinkEntity data)
        {
            if (_onOpenItemClick != null)
            {
                _onOpenItemClick.Invoke(data);
            }
        }
        #endregion
    }
}
