/*
 * Single-unit count picker. A slider and repeating add and remove buttons select a whole number
 * from 1 up to the set maximum; the number is echoed into a text field and reported through
 * SLIDER_CHANGE only when it changes. Initialize must run once to configure the slider and hook up
 * the buttons. SetMaxCount and SetCurrentCount then set the limit and the starting value.
 */
using System;
using UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CreateTroopsCountPanelView : MonoBehaviour
    {
        [SerializeField]
        private Slider _countSlider;
        [SerializeField]
        private ButtonCounter _addButton;
        [SerializeField]
        private ButtonCounter _removeButton;
        [SerializeField]
        private Text _selectCountText;
        [SerializeField]
        private Text _maxCount;
        [SerializeField]
        private Text _maxCountText;
        [SerializeField]
        private RectTransform _background;

        private int _currentValue;

        private bool _maxValueWasChange;

        private int _maxUnitCount;

        private readonly OneListener<int> _onSliderChange = new OneListener<int>();

        public event Action<int> SLIDER_CHANGE
        {
            add { _onSliderChange.Add(value); }
            remove { _onSliderChange.Remove(value); }
        }

        internal RectTransform Background
        {
            get { return _background; }
        }

        internal Slider CountSlider
        {
            get { return _countSlider; }
        }

        public void Initialize()
        {
            _countSlider.interactable = true;
            _countSlider.wholeNumbers = true;
            _countSlider.minValue = 1;
            _countSlider.onValueChanged.AddListener(OnValueChange);
            _addButton.END += OnAddButtonClick;
            _addButton.COUNT += OnAddButtonClick;
            _removeButton.END += OnRemoveButtonClick;
            _removeButton.COUNT += OnRemoveButtonClick;
        }

        /// <summary>
        /// Clamps to _maxUnitCount: current 8, max 10 and a step of 5 give 10. OnValueChange runs
        /// before the slider moves, so the slider's own callback then sees no change and the event
        /// fires once.
        /// </summary>
        private void OnAddButtonClick(int count)
        {
            var value = (_currentValue + count) <= _maxUnitCount ? _currentValue + count : _maxUnitCount;
            OnValueChange(value);
            _countSlider.value = value;
        }

        /// <summary>
        /// A step that would reach zero or below leaves the value unchanged instead of clamping:
        /// current 3 with step 3 stays at 3, while step 2 gives 1.
        /// </summary>
        private void OnRemoveButtonClick(int count)
        {
            var value = (_currentValue - count > 0) ? _currentValue - count : _currentValue;
            OnValueChange(value);
            _countSlider.value = value;
        }

        /// <summary>
        /// Truncates the float slider value; only a changed value updates the text and raises
        /// SLIDER_CHANGE.
        /// </summary>
        private void OnValueChange(float value)
        {
            var currentCount = (int)value;
            if (currentCount != _currentValue)
            {
                _currentValue = currentCount;
                _onSliderChange.Invoke(_currentValue);
                _selectCountText.text = _currentValue.ToString();
            }
        }

        public void SetMaxCount(int maxCount)
        {
            _maxUnitCount = maxCount;
            _maxValueWasChange = true;
            _maxCount.text = maxCount.ToString();
            _countSlider.maxValue = maxCount;
        }

        /// <summary>
        /// Stores the value before moving the slider, so the slider callback sees no change and,
        /// for in-range values, no event fires.
        /// </summary>
        public void SetCurrentCount(int currentCount)
        {
            _selectCountText.text = currentCount.ToString();
            _currentValue = currentCount;
            _countSlider.value = currentCount;
        }

        public void SetMaxCountText(string value)
        {
            _maxCountText.text = value;
        }
    }
}
