/*
 * Displays one unit row with icon, name, counts and prices, and exposes its slider and its add and
 * remove buttons to a mediator. The row lives either in a visible layout container or in a pool
 * object, and Show and Hide move it between them by reparenting. For that reason SetContainer and
 * SetPoolContainer must be called first. Initialize hooks up the slider, whose changes reach
 * SLIDER_CHANGE subscribers as whole numbers.
 */
using System;
using Pirates.Types;
using UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Utilities;
using UnityEngine.Events;
using AssetData = Common.Data;

namespace Pirates.UI.Views
{
    public class ResurrectPBView : MonoBehaviour
    {
        [SerializeField]
        ImageOverride _unitIcon;
        [SerializeField]
        Text _unitName;

        [SerializeField]
        ShaderSwitcher _sliderShaderSwitcher;
        [SerializeField]
        ShaderSwitcher _buttonAddShaderSwitcher;
        [SerializeField]
        ShaderSwitcher _buttonRemoveShaderSwitcher;

        [SerializeField]
        ButtonCounter _addButton;
        [SerializeField]
        ButtonCounter _removeButton;

        [SerializeField]
        Slider _countSlider;

        [SerializeField]
        Text _maxTroopsCountText;
        [SerializeField]
        Text _maxTroopsCount;
        [SerializeField]
        Text _selectTroopsCount;
        [SerializeField]
        Text _instantResurrect;
        [SerializeField]
        Text _totalInstantPrice;

        /// <summary>
        /// Set by SetMaxSliderValue so the next slider callback raises the event even when the
        /// stored value matches.
        /// </summary>
        private bool _sliderChangeMaxValue;
        /// <summary>
        /// Last whole value raised or set. OnSliderChange compares against it to skip repeats.
        /// </summary>
        private int _sliderValue;
        private GameObject _poolContainer;
        private VerticalLayoutGroup _container;

        readonly OneListener<int> _onSliderChange = new OneListener<int>();

        public event Action<int> SLIDER_CHANGE { add { _onSliderChange.Add(value); } remove { _onSliderChange.Remove(value); } }

        public ButtonCounter AddButton { get { return _addButton; } }
        public ButtonCounter RemoveButton { get { return _removeButton; } }
        public Slider CountSlider { get { return _countSlider; } }
        public ShaderSwitcher SliderShaderSwitcher { get { return _sliderShaderSwitcher; } }
        public ShaderSwitcher AddButtonShaderSwitcher { get { return _buttonAddShaderSwitcher; } }
        public ShaderSwitcher RemoveButtonShaderSwitcher { get { return _buttonRemoveShaderSwitcher; } }

        public void Show()
        {
            // The parent is replaced without keeping the world position, and the scale is reset to
            // one afterwards.
            transform.SetParent(_container.transform, false);
            transform.localScale = Vector3.one;
        }

        public void Hide()
        {
            transform.SetParent(_poolContainer.transform, false);
        }

        public void Initialize()
        {
            // Each call adds one more listener to the slider.
            _countSlider.onValueChanged.AddListener(OnSliderChange);
        }

        #region controll

        public void OnSliderChange(float value)
        {
            // Example: with 3 stored, a slider value of 3 raises nothing and a value of 4 raises
            // 4. A fractional value is truncated, so 4.7 raises 4.
            if (_sliderValue != _countSlider.value || _sliderChangeMaxValue)
            {
                _sliderChangeMaxValue = false;
                _sliderValue = (int)_countSlider.value;

                _onSliderChange.Invoke(_sliderValue);
            }
        }

        public void SetMaxSliderValue(int value)
        {
            _sliderChangeMaxValue = true;
            _countSlider.maxValue = value;
        }

        /// <summary>
        /// The value is stored before the slider moves, so the callback this triggers finds no
        /// change and raises nothing. The max flag is cleared for the same reason.
        /// </summary>
        public void SetSliderValue(int value)
        {
            _sliderChangeMaxValue = false;
            _sliderValue = value;
            _countSlider.value = value;
        }

        public void SetMaxCountValue(int value)
        {
            _maxTroopsCount.text = PriceFormat.FormatWhite(value);
        }

        public void SetMaxCountText(string text)
        {
            _maxTroopsCountText.text = text;
        }

        public void SetIcon(AsyncSprite icon)
        {
            _unitIcon.SetSprite(icon);
        }

        public void SetUnitName(string unitName)
        {
            _unitName.text = unitName;
        }

        public void SetSelectUnitCount(int value)
        {
            _selectTroopsCount.text = PriceFormat.FormatWhite(value);
        }

        public void SetInstantPrice(double value)
        {
            _instantResurrect.text = PriceFormat.Format((decimal)value);
        }

        public void SetTotalInstantPrice(double value)
        {
            _totalInstantPrice.text = PriceFormat.Format((decimal)value);
        }

        #endregion

        #region manage

        public void SetPoolContainer(GameObject container)
        {
            _poolContainer = container;
        }

        public void SetContainer(VerticalLayoutGroup container)
        {
            _container = container;
        }

        #endregion
    }
}
