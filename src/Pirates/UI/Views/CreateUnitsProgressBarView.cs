/*
 * One row in the unit-creation list: the unit icon and name, a count slider with add and remove
 * ButtonCounters, the troops-owned text, and a switch button. It exposes the raw controls and
 * their ShaderSwitchers so outside code can wire and grey them. It raises SLIDER_CHANGE only when
 * the slider's integer value changes or a change is forced. SetAvailableSkin and SetUnvailableSkin
 * swap between the slider area and a locked area that shows a reason.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UI.Windows;
using Common;

namespace Pirates.UI.Views
{
    public class CreateUnitsProgressBarView : MonoBehaviour 
    {
        [SerializeField]
        private Image _unitIcon;

        [SerializeField]
        private Button _infoButton;

        [SerializeField]
        private Image _lockIcon;

        [SerializeField]
        private ShaderSwitcher _iconGrayscale;

        [SerializeField]
        private Text _unitName;

        [SerializeField]
        private GameObject _sliderContainer;

        [SerializeField]
        private GameObject _causeContainer;
        [SerializeField]
        private ShaderSwitcher _sliderShaderSwitcher;

        [SerializeField]
        private ShaderSwitcher _buttonAddShaderSwitcher;

        [SerializeField]
        private ShaderSwitcher _buttonRemoveShaderSwitcher;

        [SerializeField]
        private ButtonCounter _addButton;

        [SerializeField]
        private ButtonCounter _removeButton;

        [SerializeField]
        private Slider _countSlider;
        /// <summary>
        /// Last value this view reported or set. It is compared with the slider to suppress
        /// duplicate SLIDER_CHANGE events.
        /// </summary>
        private int _sliderValue;

        [SerializeField] private Text _causeText;

        [SerializeField]
        private Text _myTroops;

        [SerializeField]
        private Text _myTroopsCount;

        [SerializeField]
        private Button _switchButton;

        [SerializeField]
        private Text _switchButtonText;

        /// <summary>
        /// One-shot flag that forces the next OnSliderChange to fire even when the value has not
        /// moved. It is cleared as soon as it is used.
        /// </summary>
        private bool _sliderChangeMaxValue;

        private readonly OneListener<int> _onSliderChange = new OneListener<int>();

        public event Action<int> SLIDER_CHANGE
        {
            add { _onSliderChange.Add(value); }
            remove { _onSliderChange.Remove(value); }
        }

        public ButtonCounter AddButton
        {
            get { return _addButton; }
        }

        public ButtonCounter RemoveButton
        {
            get { return _removeButton; }
        }

        public Button SwitchButton
        {
            get { return _switchButton; }
        }

        public Slider CountSlider
        {
            get { return _countSlider; }
        }

        public ShaderSwitcher SliderShaderSwitcher
        {
            get { return _sliderShaderSwitcher; }
        }

        public ShaderSwitcher AddButtonShaderSwitcher
        {
            get { return _buttonAddShaderSwitcher; }
        }

        public ShaderSwitcher RemoveButtonShaderSwitcher
        {
            get { return _buttonRemoveShaderSwitcher; }
        }

        public bool SliderChangeMaxValue
        {
            set { _sliderChangeMaxValue = value; }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// The float slider value is truncated to int. For example, with _sliderValue 3, moving the
        /// slider to 5 fires with 5. Leaving it at 3 fires nothing unless SliderChangeMaxValue was
        /// set true, and then it fires with 3 once.
        /// </summary>
        public void OnSliderChange()
        {
            if(_sliderValue != _countSlider.value || _sliderChangeMaxValue)
            {
                _sliderChangeMaxValue = false;
                _sliderValue = (int)_countSlider.value;
                _onSliderChange.Invoke(_sliderValue);
            }
        }

        /// <summary>
        /// _sliderValue is updated first, so if the slider's change callback calls OnSliderChange,
        /// it sees no difference and raises no event.
        /// </summary>
        public void SetSliderValue(int value)
        {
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

        public void SetMyTroopsText(string value)
        {
            _myTroops.text = value;
        }

        public void SetSwitchButtonText(string value)
        {
            _switchButtonText.text = value;
        }

        public void SetTroopsCount(int value)
        {
            _myTroopsCount.text = value.ToString();
        }

        public void SetTroopsCount(string value)
        {
            _myTroopsCount.text = value;
        }

        /// <summary>
        /// Shows the slider area, hides the reason area and lock icon, and clears the icon's
        /// greyscale. SetUnvailableSkin does the exact reverse of each step.
        /// </summary>
        public void SetAvailableSkin()
        {
            _sliderContainer.SetActive(true);
            _causeContainer.SetActive(false);
            _lockIcon.gameObject.SetActive(false);
            _iconGrayscale.Switch(false);
        }

        /// <summary>
        /// The reason text is written after the containers switch. While the available skin is
        /// shown, it stays hidden.
        /// </summary>
        public void SetUnvailableSkin(string causeText)
        {
            _sliderContainer.SetActive(false);
            _causeContainer.SetActive(true);
            _lockIcon.gameObject.SetActive(true);
            _iconGrayscale.Switch(true);

            _causeText.text = causeText;
        }
    }
}
