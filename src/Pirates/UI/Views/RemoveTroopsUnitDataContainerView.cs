/*
 * A unit panel with an icon, a name, a whole-number slider, plus/minus counter buttons and count
 * texts. It turns Unity slider changes into an integer SLIDER_CHANGE event. It drops callbacks
 * whose value equals the last known one, which includes those raised by its own SetSliderValue,
 * unless SetMaxTroopsCount has just set a flag that forces the next callback through. Initialize
 * must run once before the slider reports anything.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UI.Windows;

namespace Pirates.UI.Views
{
    public class RemoveTroopsUnitDataContainerView : MonoBehaviour
    {
        [SerializeField] private ImageOverride _unitIcon;
        [SerializeField] private Text _unitName;
        
        [SerializeField] private ShaderSwitcher _sliderShaderSwitcher;
        [SerializeField] private ShaderSwitcher _buttonAddShaderSwitcher;
        [SerializeField] private ShaderSwitcher _buttonRemoveShaderSwitcher;
        
        [SerializeField] private ButtonCounter _addButton;
        [SerializeField] private ButtonCounter _removeButton;
        [SerializeField] private Slider _countSlider;
        [SerializeField] private Text _maxTroopsCountText;
        [SerializeField] private Text _maxTroopsCount;
        [SerializeField] private InputField _selectTroopsCount;

        /// <summary>
        /// Subscriptions to SLIDER_CHANGE are stored here and invoked from OnSliderChange.
        /// </summary>
        private readonly OneListener<int> _onSliderChange = new OneListener<int>();
        public event Action<int> SLIDER_CHANGE
        {
            add { _onSliderChange.Add(value); }
            remove { _onSliderChange.Remove(value); }
        }

        public ButtonCounter AddButton { get { return _addButton; } }
        public ButtonCounter RemoveButton { get { return _removeButton; } }
        public Slider CountSlider { get { return _countSlider; } }
        
        public ShaderSwitcher SliderShaderSwitcher { get { return _sliderShaderSwitcher; } }
        public ShaderSwitcher AddButtonShaderSwitcher { get { return _buttonAddShaderSwitcher; } }
        public ShaderSwitcher RemoveButtonShaderSwitcher { get { return _buttonRemoveShaderSwitcher; } }

        /// <summary>
        /// Set by SetMaxTroopsCount and cleared once the next event is emitted. If a callback
        /// follows the max change, it is emitted even when the value is unchanged.
        /// </summary>
        private bool _sliderChangeMaxValue;
        public bool SliderChangeMaxValue { set { _sliderChangeMaxValue = value; } }
        
        /// <summary>
        /// Last integer value either emitted or set through code, compared against the slider in
        /// OnSliderChange.
        /// </summary>
        private int _sliderValue;
        
        public void Initialize()
        {
            // Whole numbers keep the slider value integral, so the int cast below loses nothing.
            _countSlider.wholeNumbers = true;
            _countSlider.onValueChanged.AddListener(OnSliderChange);
        }
        
        public void OnSliderChange(float value)
        {
            // The float argument is ignored and the slider is read directly. After
            // SetSliderValue(3), a callback carrying 3 compares equal and emits nothing.
            if (_sliderValue != _countSlider.value || _sliderChangeMaxValue)
            {
                _sliderChangeMaxValue = false;
                _sliderValue = (int)_countSlider.value;
                _onSliderChange.Invoke(_sliderValue);
            }
        }
        
        public void SetSliderValue(int value)
        {
            // Stored before the slider moves so the callback triggered by the assignment finds no
            // difference.
            _sliderValue = value;
            _countSlider.value = value;
        }
        
        public void SetIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_unitIcon, icon);
        }
        
        public void SetUnitName(string unitName)
        {
            _unitName.text = unitName;
        }

        public void SetMaxTroopsText(string value)
        {
            _maxTroopsCountText.text = value;
        }
        
        public void SetMaxTroopsCount(int value)
        {
            // Arms the flag so that a slider callback following the max change still reaches
            // subscribers.
            _sliderChangeMaxValue = true;
            _maxTroopsCount.text = value.ToString();
            _countSlider.maxValue = value;
        }
        
        public void SetSelectTroopsCount(int value)
        {
            _selectTroopsCount.text = value.ToString();
        }
        
        
    }
}
