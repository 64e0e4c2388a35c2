/*
 * Provides the two views of the craft selection window. CraftTypeView is one clickable slot-type
 * tile that reports its serialized HeroSlotType when its button is pressed. SelectCraftWindowView
 * holds an array of these tiles, relays their clicks as OnItemClick once Initialize has run, and
 * turns its link and action buttons into OnActionLink and OnSpeedUpClick. Button listeners are
 * attached in OnEnable and removed in OnDisable, so clicks arrive only while the object is active.
 * Labels, the progress bar and the action button are exposed as properties: setters skip
 * unassigned references, and getters then return empty, zero, false or null.
 */
using System;
using Pirates.UI.Entity;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CraftTypeView : MonoBehaviour, IDisposable
    {
        #region Serialize fields
        
        [SerializeField]
        private HeroSlotType _type;

        [SerializeField] 
        private Image _image;

        [SerializeField] 
        private Text _title;

        [SerializeField] 
        private Button _button;

        #endregion

        /// <summary>
        /// Backs the OnClick event. The custom add and remove accessors route subscriptions into
        /// this OneListener, and OnClickHandler invokes it.
        /// </summary>
        private readonly OneListener<HeroSlotType> _onClick = new OneListener<HeroSlotType>();

        #region Public and mono methods

        public event Action<HeroSlotType> OnClick
        {
            add
            {
                _onClick.Add(value);
            }
            remove
            {
                _onClick.Remove(value);
            }
        }
        
        /// <summary>
        /// The listener is added on each enable and removed on each disable, which keeps one
        /// registration per active period as long as the two calls stay paired.
        /// </summary>
        private void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(OnClickHandler);
            }
        }

        private void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnClickHandler);
            }
        }

        public void Dispose()
        {

        }

        public void SetData(object data)
        {

        }

        #endregion
        
        #region Handlers

        /// <summary>
        /// Passes the tile's current Type, so changing Type at runtime changes what later clicks
        /// report.
        /// </summary>
        private void OnClickHandler()
        {
            _onClick.Invoke(_type);
        }

        #endregion
        
        #region Properties

        public HeroSlotType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Reads and writes the sprite of the assigned Image. Without an Image, reads return null
        /// and writes are dropped.
        /// </summary>
        public Sprite Image
        {
            get
            {
                if (_image != null)
                {
                    return _image.sprite;
                }
                return null;
            }
            set
            {
                if (_image != null)
                {
                    _image.sprite = value;
                }
            }
        }

        public string Title
        {
            get
            {
                if (_title != null)
                {
                    return _title.text;
                }
                return string.Empty;
            }
            set
            {
                if (_title != null)
                {
                    _title.text = value;
                }
            }
        }

        #endregion
    }
    
    public class SelectCraftWindowView : LocalizedWindowView, IDisposable
    {
        #region Mono and public methods

        public event Action<HeroSlotType> OnItemClick
        {
            add { _onItemClick.Add(value); }
            remove { _onItemClick.Remove(value); }
        }

        public event Action OnActionLink
        {
            add { _onActionLink.Add(value); }
            remove { _onActionLink.Remove(value); }
        }

        public event Action OnSpeedUpClick
        {
            add { _onSpeedUpClick.Add(value); }
            remove { _onSpeedUpClick.Remove(value); }
        }

        /// <summary>
        /// Calls base.OnEnable before wiring its own two buttons; OnDisable removes the same two
        /// handlers.
        /// </summary>
        private void OnEnable()
        {
            base.OnEnable();
            if (_actionLinkButton != null)
            {
                _actionLinkButton.onClick.AddListener(OnClickActionLinkHandler);
            }
            if (_actionButton != null)
            {
                _actionButton.onClick.AddListener(OnSpeedUpButtonHendler);
            }
        }

        private void OnDisable()
        {
            base.OnDisable();
            if (_actionLinkButton != null)
            {
                _actionLinkButton.onClick.RemoveListener(OnClickActionLinkHandler);
            }
            if (_actionButton != null)
            {
                _actionButton.onClick.RemoveListener(OnSpeedUpButtonHendler);
            }
        }
        
        #endregion
        
        #region Serializable fields

        /// <summary>
        /// Initialize and Dispose loop over this array directly, so it must be assigned, or the
        /// foreach throws a NullReferenceException.
        /// </summary>
        [SerializeField] 
        private CraftTypeView[] _items;
            
        [SerializeField]
        private Text _bonusLabel;

        [SerializeField]
        private Text _bonusValue;

        [SerializeField] 
        private GameObject _progressContainer;
        
        [SerializeField]
        private Slider _progressBar;

        [SerializeField]
        private Text _progressText;

        [SerializeField]
        private Text _progressTitle;

        [SerializeField]
        private Image _progressIcon;

        [SerializeField]
        private Button _actionLinkButton;

        [SerializeField]
        private Button _actionButton;

        /// <summary>
        /// Drives ActionButtonGrayscale through its IsDisable flag.
        /// </summary>
        [SerializeField]
        private ShaderSwitcher _actionButtonShader;

        [SerializeField]
        private Text _actionButtonText;

        [SerializeField]
        private Image _actionButtonImage;

        [SerializeField] 
        private Text _windowDescriptionText;

        #endregion
        
        #region Private properties

        /// <summary>
        /// These are the targets of the three public events' add and remove accessors; the handlers
        /// below invoke them.
        /// </summary>
        private readonly OneListener<HeroSlotType> _onItemClick = new OneListener<HeroSlotType>();
        private readonly OneListener _onActionLink = new OneListener();
        private readonly OneListener _onSpeedUpClick = new OneListener();

        #endregion
        
        #region Interface implementation
        
        public string WindowDescriptionText
        {
            get
            {
                if (_windowDescriptionText != null)
                {
                    return _windowDescriptionText.text;
                }
                return string.Empty;
            }
            set
            {
                if (_windowDescriptionText != null)
                {
                    _windowDescriptionText.text = value;
                }
            }
        }

        public string BonusText
        {
            get
            {
                if (_bonusLabel != null)
                {
                    return _bonusLabel.text;
                }
                return string.Empty;
            }
            set
            {
                if (_bonusLabel != null)
                {
                    _bonusLabel.text = value;
                }
            }
        }

        public string BonusValue
        {
            get
            {
                if (_bonusValue != null)
                {
                    return _bonusValue.text;
                }
                return string.Empty;
            }
            set
            {
                if (_bonusValue != null)
                {
                    _bonusValue.text = value;
                }
            }
        }

        /// <summary>
        /// Uses activeSelf, the container's own flag, so an inactive parent does not change what
        /// this returns.
        /// </summary>
        public bool EnableProgress
        {
            get
            {
                if (_progressContainer != null)
                {
                    return _progressContainer.activeSelf;
                }

                return false;
            }
            set
            {
                if (_progressContainer != null)
                {
                    _progressContainer.SetActive(value);
                }
            }
        }

        public string ProgressTitle
        {
            get
            {
                if (_progressTitle != null)
                {
                    return _progressTitle.text;

                }
                return string.Empty;
            }
            set
            {
                if (_progressTitle != null)
                {
                    _progressTitle.text = value;
                }
            }
        }

        public string ProgressText
        {
            get
            {
                if (_progressText != null)
                {
                    return _progressText.text;

                }
                return string.Empty;
            }
            set
            {
                if (_progressText != null)
                {
                    _progressText.text = value;
                }
            }
        }

        /// <summary>
        /// Unity's Slider keeps its value within minValue..maxValue, so assigning these bounds can
        /// move the current value.
        /// </summary>
        public float ProgressMin
        {
            get
            {
                if (_progressBar != null)
                {
                    return _progressBar.minValue;
                }
                return 0f;
            }
            set
            {
                if (_progressBar != null)
                {
                    _progressBar.minValue = value;
                }
            }
        }

        public float ProgressMax
        {
            get
            {
                if (_progressBar != null)
                {
                    return _progressBar.maxValue;
                }
                return 0f;
            }
            set
            {
                if (_progressBar != null)
                {
                    _progressBar.maxValue = value;
                }
            }
        }
        
        public float ProgressValue
        {
            get
            {
                if (_progressBar != null)
                {
                    return _progressBar.value;
                }
                return 0f;
            }
            set
            {
                if (_progressBar != null)
                {
                    _progressBar.value = value;
                }
            }
        }

        /// <summary>
        /// Write-only. The sprite goes through AsyncImageUtils, and RemoveProgress and Dispose hand
        /// it null unchanged.
        /// </summary>
        public AsyncSprite ProgressIcon
        {
            set
            {
                if (_progressIcon != null)
                {
                    AsyncImageUtils.SetSprite(_progressIcon, value);
                }
            }
        }

        public string ActionButtonText
        {
            get
            {
                if (_actionButtonText != null)
                {
                    return _actionButtonText.text;
                }
                return string.Empty;
            }
            set
            {
                if (_actionButtonText != null)
                {
                    _actionButtonText.text = value;
                }
            }
        }

        /// <summary>
        /// This is not part of SelectCraftEntity, so SetData leaves it alone; the mediator's tick
        /// handler assigns it.
        /// </summary>
        public AsyncSprite ActionButtonSprite
        {
            get
            {
                if (_actionButtonImage != null)
                {
                    return AsyncImageUtils.GetSprite(_actionButtonImage);
                }
                return null;
            }
            set
            {
                if (_actionButtonImage != null)
                {
                    AsyncImageUtils.SetSprite(_actionButtonImage, value);
                }
            }
        }

        /// <summary>
        /// Maps to the ShaderSwitcher's IsDisable. The mediator sets it while the base is under
        /// attack and the craft still needs speeding up.
        /// </summary>
        public bool ActionButtonGrayscale
        {
            get
            {
                if (_actionButtonShader != null)
                {
                    return _actionButtonShader.IsDisable;
                }
                return false;
            }
            set
            {
                if (_actionButtonShader != null)
                {
                    _actionButtonShader.IsDisable = value;
                }
            }
        }

        #endregion
        
        #region Handlers

        private void OnClickItem(HeroSlotType value)
        {
            _onItemClick.Invoke(value);
        }

        private void OnClickActionLinkHandler()
        {
            _onActionLink.Invoke();
        }

        private void OnSpeedUpButtonHendler()
        {
            _onSpeedUpClick.Invoke();
        }

        #endregion

        #region Interface implementation

        /// <summary>
        /// Subscribes OnClickItem to each tile, and Dispose unsubscribes it. Until this runs, tile
        /// clicks never reach OnItemClick.
        /// </summary>
        public void Initialize()
        {
            foreach (CraftTypeView item in _items)
            {
                item.OnClick += OnClickItem;
            }
        }

        /// <summary>
        /// The bounds are assigned before ProgressValue because the Slider clamps. With an old
        /// range of 0..1, setting 450 first would store 1, and raising the max to 600 afterwards
        /// would leave the bar at 1 instead of 450.
        /// </summary>
        public void SetData(SelectCraftEntity data)
        {
            WindowDescriptionText = data.WindowDescriptionText;
            BonusText = data.BonusText;
            BonusValue = data.BonusValue;
            EnableProgress = data.EnableProgress;
            ProgressTitle = data.ProgressTitle;
            ProgressText = data.ProgressText;
            ProgressMin = data.ProgressMin;
            ProgressMax = data.ProgressMax;
            ProgressValue = data.ProgressValue;
            ProgressIcon = data.ProgressIcon;
            ActionButtonText = data.ActionButtonText;
            ActionButtonGrayscale = data.ActionButtonGrayscale;
        }

        /// <summary>
        /// Leaves the range and title alone, so the value is clamped to whatever range SetData last
        /// set.
        /// </summary>
        public void SetProgress(float value, string text)
        {
            ProgressValue = value;
            ProgressText = text;
        }

        /// <summary>
        /// Hides the container and resets the bar to an empty 0..1 range with no title, text or
        /// icon.
        /// </summary>
        public void RemoveProgress()
        {
            EnableProgress = false;
            ProgressTitle = string.Empty;
            ProgressText = string.Empty;
            ProgressMin = 0f;
            ProgressMax = 1f;
            ProgressValue = 0f;
            ProgressIcon = null;
        }

        /// <summary>
        /// Unhooks and disposes each tile, then clears the labels and progress the same way
        /// RemoveProgress does and resets the grayscale flag. The description text and the button
        /// sprite are left as they are.
        /// </summary>
        public void Dispose()
        {
            foreach (CraftTypeView item in _items)
            {
                item.Dispose();
                item.OnClick -= OnClickItem;
            }

            BonusText = string.Empty;
            BonusValue = string.Empty;
            EnableProgress = false;
            ProgressTitle = string.Empty;
            ProgressText = string.Empty;
            ProgressMin = 0f;
            ProgressMax = 1f;
            ProgressValue = 0f;
            ProgressIcon = null;
            ActionButtonText = string.Empty;
            ActionButtonGrayscale = false;
        }

        #endregion
        
    }
}
