/*
 * Unity view for the quantity picker. It shows the item texts, a count input field, a whole-number
 * slider, plus and minus buttons and the total price. User actions go out as the MINUS, PLUS, BUY,
 * CANCEL, SLIDER and INPUT events. The mediator answers by setting Count, MaxCount and Price,
 * which rewrite the field and the slider and update the gray state of the plus and minus buttons.
 * Input events are forwarded only while the field has focus, so text the mediator writes back into
 * the field is not sent out again as input. _count and _maxCount mirror the last values set and
 * are used for the button shading.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanPurchasePopupView : BaseWindowView
    {
        [SerializeField]
        private ImageOverride _iconImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _descriptionText;

        [SerializeField]
        private Text _countTitleText;

        [SerializeField]
        private InputField _inputField;

        [SerializeField]
        private Text _maxCountTitleText;

        [SerializeField]
        private Text _maxCountText;

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private Text _priceTitleText;

        [SerializeField]
        private Text _priceText;

        [SerializeField]
        private Text _totalHavePointText;

        [SerializeField]
        private Image _resourceIconImage;

        [SerializeField]
        private Text _buyText;

        [SerializeField]
        private Button _buyButton;

        [SerializeField]
        private Text _cancelText;

        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private Button _minusButton;

        [SerializeField]
        private Button _plusButton;

        [SerializeField]
        private ShaderSwitcher _minusButtonShader;

        [SerializeField]
        private ShaderSwitcher _plusButtonShader;

        /// <summary>
        /// This mirrors the last count set by the mediator and is used by UpdateButton.
        /// </summary>
        private int _count;

        /// <summary>
        /// This mirrors the last maximum set and is used by UpdateButton and the Count setter.
        /// </summary>
        private int _maxCount;

        private OneListener _minusListener = new OneListener();
        public event Action MINUS
        {
            add
            {
                _minusListener.Add(value);
            }
            remove
            {
                _minusListener.Remove(value);
            }
        }

        private OneListener _plusListener = new OneListener();
        public event Action PLUS
        {
            add
            {
                _plusListener.Add(value);
            }
            remove
            {
                _plusListener.Remove(value);
            }
        }

        private OneListener _buyListener = new OneListener();
        public event Action BUY
        {
            add
            {
                _buyListener.Add(value);
            }
            remove
            {
                _buyListener.Remove(value);
            }
        }

        private OneListener _cancelListener = new OneListener();
        public event Action CANCEL
        {
            add
            {
                _cancelListener.Add(value);
            }
            remove
            {
                _cancelListener.Remove(value);
            }
        }

        private OneListener<float> _sliderListener = new OneListener<float>();
        public event Action<float> SLIDER
        {
            add
            {
                _sliderListener.Add(value);
            }
            remove
            {
                _sliderListener.Remove(value);
            }
        }

        private OneListener<string> _inputListener = new OneListener<string>();
        public event Action<string> INPUT
        {
            add
            {
                _inputListener.Add(value);
            }
            remove
            {
                _inputListener.Remove(value);
            }
        }

        private void Awake()
        {
            if (_minusButton)
                _minusButton.onClick.AddListener(_minusListener.Invoke);

			if (_plusButton)
				_plusButton.onClick.AddListener(_plusListener.Invoke);

			if (_buyButton)
				_buyButton.onClick.AddListener(_buyListener.Invoke);

			if (_cancelButton)
				_cancelButton.onClick.AddListener(_cancelListener.Invoke);

			if (_slider)
			{
				_slider.onValueChanged.AddListener(SliderHandler);

				// Whole numbers make the slider send integer-valued floats, so the mediator's cast
				// to int loses nothing.
				_slider.wholeNumbers = true;
			}

			if (_inputField)
			{
				// Both end-edit and each keystroke feed InputHandler, which forwards only while
				// the field is focused.
				_inputField.onEndEdit.AddListener(InputHandler);

                _inputField.onValueChanged.AddListener(InputHandler);

                // This is added after InputHandler, so on end-edit the input is handled first and
                // an empty field is refilled afterwards.
                _inputField.onEndEdit.AddListener(EndHandler);
			}
        }

		//puts a zero back into an input field that was left empty
		private void EndHandler(string text)
		{
			// Only a truly empty string is replaced; a field containing only spaces is left as it
			// is.
			if (text.Length == 0)
			{
				_inputField.text = "0";
			}
		}

        private void InputHandler(string value)
        {
            // The Count setter writes _inputField.text, which raises onValueChanged. That echo is
            // dropped when the field is not focused.
            if (!_inputField.isFocused)
                return;

            _inputListener.Invoke(value);
        }

        public void SetContent(ClanPurchasePopupEntity entity)
        {
            if (_iconImage)
                _iconImage.SetSprite(entity.Icon);

            if (_resourceIconImage)
                _resourceIconImage.SetSprite(entity.ResourceIcon);

            if (_nameText)
                _nameText.text = entity.Name;

            if (_descriptionText)
                _descriptionText.text = entity.Description;

            if (_countTitleText)
                _countTitleText.text = entity.CountTitle;

            if (_priceTitleText)
                _priceTitleText.text = entity.PriceTitle;

            if (_totalHavePointText)
                _totalHavePointText.text = entity.TotalPoints;

            if (_buyText)
                _buyText.text = entity.Buy;

            if (_cancelText)
                _cancelText.text = entity.Cancel;

            if (_maxCountTitleText)
                _maxCountTitleText.text = entity.MaxTitle;

            // The maximum is set before the count, so the slider's maxValue is in place before its
            // value is set, because a Unity slider clamps its value to its range.
            MaxCount = entity.MaxCount;

            Count = entity.Count;

            Price = entity.Price;

            UpdateButton();

        }

        public int Count
        {
            get
            {
                return _count;
            }

            set
            {
                _count = value;

                // While the user is typing: with a maximum of 0 the field shows "0"; with a count
                // of 0 it is left empty with the caret at the start. For example, deleting every
                // digit makes the mediator set the count to 0, and the field stays empty instead
                // of gaining a "0" during the edit.
                if (_inputField.isFocused && _maxCount == 0)
                {
                    _inputField.text = "0";
                }

                else if (_inputField.isFocused && _count == 0)
                {
                    _inputField.text = string.Empty;

                    _inputField.caretPosition = 0;
                }
                else
                {
                    _inputField.text = string.Empty + value;
                }


                // Setting the slider from here keeps it in step when the count changes through the
                // field or the buttons.
                if (_slider)
                    _slider.value = value;

                UpdateButton();
            }
        }

        public int MaxCount
        {
            set
            {
                _maxCount = value;

                if (_slider)
                    _slider.maxValue = value;

                if (_maxCountText)
                    _maxCountText.text = string.Empty + value;

                UpdateButton();
            }
        }

        /// <summary>
        /// The price is write-only and arrives already formatted by the mediator.
        /// </summary>
        public string Price
        {
            set
            {
                if (_priceText)
                    _priceText.text = value;
            }
        }

        private void UpdateButton()
        {
            // Minus grays at 0 and plus grays at the maximum; with a maximum of 0 and a count of
            // 0, both are gray.
            if (_minusButtonShader)
                _minusButtonShader.Switch(_count == 0);

            if (_plusButtonShader)
                _plusButtonShader.Switch(_count == _maxCount);
        }

        private void SliderHandler(float value)
        {
            // The mediator may rewrite the count through the Count setter during this call, so the
            // buttons are shaded after it returns.
            _sliderListener.Invoke(value);

            UpdateButton();
        }
    }
}
