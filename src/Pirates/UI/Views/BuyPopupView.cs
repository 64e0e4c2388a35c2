/*
 * Unity window view for the buy popup. Its labels, images, buttons and containers are inspector
 * references, each optional because every property checks it before use. OnEnable and OnDisable
 * wire the two buttons to handlers that raise OnApply and OnBuy, which the mediator subscribes to.
 * SetData copies a whole BuyPopupEntity into the properties, including the apply and buy flags
 * that also decide the shared price container.
 */
using System;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class BuyPopupView : BaseWindowView, IBuyPopupView
    {
        #region Serialized fields
        /// <summary>
        /// Any reference below may be left unassigned; the properties that use it skip the write
        /// and return an empty or false value instead.
        /// </summary>
        [SerializeField]
        private Text _descriptionLabel = null;

        [SerializeField]
        private Text _countTitleLabel = null;

        [SerializeField]
        private Text _countLabel = null;

        [SerializeField]
        private ImageOverride _Icon = null;

        [SerializeField]
        private Button _applyButton = null;

        [SerializeField]
        private Button _buyButton = null;

        [SerializeField]
        private Image _buyButtonIcon = null;

        [SerializeField]
        private Text _applyButtonLabel = null;

        [SerializeField]
        private Text _buyButtonLabel = null;

        [SerializeField]
        private GameObject _applyContainer = null;

        [SerializeField]
        private GameObject _buyContainer = null;

        [SerializeField]
        private GameObject _priceContainer = null;

        [SerializeField]
        private Text _notAvaible = null;

        [SerializeField]
        private Text _change = null;

        [SerializeField]
        private Text _costText = null;

        [SerializeField]
        private Text _nominalText = null;        
        #endregion

        /// <summary>
        /// Subscribers are kept in a OneListener, and the mediator adds and removes its handler
        /// through these accessors.
        /// </summary>
        public event Action OnApply
        {
            add
            {
                _onApply.Add(value);
            }
            remove
            {
                _onApply.Remove(value);
            }
        }

        public event Action OnBuy
        {
            add
            {
                _onBuy.Add(value);
            }
            remove
            {
                _onBuy.Remove(value);
            }
        }

        #region Private variables
        private readonly OneListener _onApply = new OneListener();
        private readonly OneListener _onBuy = new OneListener();
        #endregion

        /// <summary>
        /// Button listeners are added on each enable and removed on each disable, so toggling the
        /// window does not stack duplicate click handlers.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if(_applyButton != null)
            {
                _applyButton.onClick.AddListener(OnApplyHandler);
            }

            if(_buyButton != null)
            {
                _buyButton.onClick.AddListener(OnBuyHandler);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if(_applyButton != null)
            {
                _applyButton.onClick.RemoveListener(OnApplyHandler);
            }

            if(_buyButton != null)
            {
                _buyButton.onClick.RemoveListener(OnBuyHandler);
            }
        }

        /// <summary>
        /// Copies every entity field into the view in one pass. Order matters for the shared price
        /// container: BuyContainerEnable runs after ApplyContainerEnable and has the final say.
        /// </summary>
        public void SetData(BuyPopupEntity entity)
        {
            TitleLabel = entity.TitleText;
            DescriptionText = entity.DescriptionText;
            
            CountTitleText = entity.CountTitleText;
            CountText = entity.CountText;

            Icon = entity.Icon;

            ApplyButtonText = entity.ApplyButtonText;
            BuyButtonText = entity.BuyButtonText;

            ApplyContainerEnable = entity.ApplyContainerEnable;
            BuyContainerEnable = entity.BuyContainerEnable;


            ShowNotAvaibleText = entity.ShowNotAvaible;
            ShowChangeText = entity.ShowChange;

            NotAvaibleText = entity.NotAvaibleText;
            ChangeText = entity.ChangeText;

            // The integer cost is shown as plain digits, so 150 becomes "150" and 0 becomes "0".
            CostText = entity.CostValue.ToString();

            // Unity's implicit bool conversion is false for a missing or destroyed component, so
            // the nominal text is skipped in that case.
            if ( _nominalText )
            {
                _nominalText.text = entity.NominalText;
            }
        }

        public void Dispose()
        {
        }

        #region Public properties
        /// <summary>
        /// Text properties return an empty string when their label is not assigned and ignore
        /// writes in that case.
        /// </summary>
        public string DescriptionText
        {
            get
            {
                return _descriptionLabel != null ? _descriptionLabel.text : string.Empty;
            }
            set
            {
                if(_descriptionLabel != null)
                {
                    _descriptionLabel.text = value;
                }
            }
        }

        public string CountTitleText
        {
            get
            {
                return _countTitleLabel != null ? _countTitleLabel.text : string.Empty;
            }
            set
            {
                if(_countTitleLabel != null)
                {
                    _countTitleLabel.text = value;
                }
            }
        }

        public string CountText
        {
            get
            {
                return _countLabel != null ? _countLabel.text : string.Empty;
            }
            set
            {
                if(_countLabel != null)
                {
                    _countLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Write-only; the sprite is applied through SetSprite on the icon image, which is left
        /// untouched when unassigned.
        /// </summary>
        public AsyncSprite Icon
        {
            set
            {
                if(_Icon != null)
                {
                    _Icon.SetSprite(value);
                }
            }
        }

        /// <summary>
        /// Write-only; sets the buy button's icon image, which SetData never assigns.
        /// </summary>
        public AsyncSprite ButtonIcon
        {
            set
            {
                if(_buyButtonIcon != null)
                {
                    _buyButtonIcon.SetSprite(value);
                }
            }
        }

        public string ApplyButtonText
        {
            get
            {
                return _applyButtonLabel != null ? _applyButtonLabel.text : string.Empty;
            }
            set
            {
                if(_applyButtonLabel != null)
                {
                    _applyButtonLabel.text = value;
                }
            }
        }

        public string BuyButtonText
        {
            get
            {
                return _buyButtonLabel != null ? _buyButtonLabel.text : string.Empty;
            }
            set
            {
                if(_buyButtonLabel != null)
                {
                    _buyButtonLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Showing the apply container hides the price container, and hiding it shows the price
        /// container. The price container is only touched when the apply container itself is
        /// assigned.
        /// </summary>
        public bool ApplyContainerEnable
        {
            get
            {
                return _applyContainer != null ? _applyContainer.activeSelf : false;
            }
            set
            {
                if(_applyContainer != null)
                {
                    _applyContainer.SetActive(value);

                    if( _priceContainer )
                    {
                        _priceContainer.SetActive(!value);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the apply setter, this one makes the price container follow the value directly.
        /// With count 0 the mediator sends apply false then buy true, so the price ends visible;
        /// with count 5 it sends true then false, so the price ends hidden.
        /// </summary>
        public bool BuyContainerEnable
        {
            get
            {
                return _buyContainer != null ? _buyContainer.activeSelf : false;
            }
            set
            {
                if(_buyContainer != null)
                {
                    _buyContainer.SetActive(value);
                    if (_priceContainer)
                    {
                        _priceContainer.SetActive(value);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the label's GameObject, while NotAvaibleText below sets the text of the same
        /// label.
        /// </summary>
        public bool ShowNotAvaibleText
        {
            get
            {
                return _notAvaible != null ? _notAvaible.gameObject.activeSelf : false;
            }
            set
            {
                if(_notAvaible != null)
                {
                    _notAvaible.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Same pattern for the change label: this shows or hides it, and ChangeText sets its text.
        /// </summary>
        public bool ShowChangeText
        {
            get
            {
                return _change != null ? _change.gameObject.activeSelf : false;
            }
            set
            {
                if(_change != null)
                {
                    _change.gameObject.SetActive(value);
                }
            }
        }

        public string NotAvaibleText
        {
            get
            {
                return _notAvaible != null ? _notAvaible.text : string.Empty;
            }
            set
            {
                if(_notAvaible != null)
                {
                    _notAvaible.text = value;
                }
            }
        }

        public string ChangeText
        {
            get
            {
                return _change != null ? _change.text : string.Empty;
            }
            set
            {
                if(_change != null)
                {
                    _change.text = value;
                }
            }
        }

        /// <summary>
        /// Write-only; uses the same implicit bool check as the nominal text.
        /// </summary>
        public string CostText
        {
            set
            {
                if(_costText)
                {
                    _costText.text = value;
                }
            }
        }     
        #endregion

        #region Private methods
        /// <summary>
        /// Button callbacks forward to the registered listeners without arguments.
        /// </summary>
        private void OnApplyHandler()
        {
            _onApply.Invoke();
        }

        private void OnBuyHandler()
        {
            _onBuy.Invoke();
        }   
        #endregion
    }
}
