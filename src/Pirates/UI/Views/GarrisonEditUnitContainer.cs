/*
 * Holds the serialized widgets of the garrison unit editor and gives other code access to them.
 * The interactive parts are exposed through getters so their events can be wired elsewhere: the
 * count slider, the add and remove counters, and the add-units button with its shader switcher.
 * The setter methods write icons and texts. The info button has no getter, and the name text is
 * reached only through SetUnitName.
 */
using UI.Windows;
using Utilities;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class GarrisonEditUnitContainer : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _unitIcon;
        [SerializeField]
        private Text _unitName;
        [SerializeField]
        private Button _infoButton;
        [SerializeField]
        private ButtonCounter _removeButton;
        [SerializeField]
        private ButtonCounter _addButton;
        [SerializeField]
        private CustomSlider _slider;
        [SerializeField]
        private Button _addUnitsButton;
        [SerializeField]
        private ShaderSwitcher _addUnitsButtonShaderSwitcher;
        [SerializeField]
        private Text _addUnitsButtonText;
        [SerializeField]
        private Text _maxUnitCountText;
        [SerializeField]
        private Text _maxUnitCount;
        [SerializeField]
        private Text _selectUnitCount;

        public void Initialize()
        {

        }

        public CustomSlider CountSlider
        {
            get
            {
                return _slider;
            }
        }

        public ButtonCounter AddButton
        {
            get
            {
                return _addButton;
            }
        }

        public ButtonCounter RemoveButton
        {
            get
            {
                return _removeButton;
            }
        }

        public Button AddUnitsButton
        {
            get
            {
                return _addUnitsButton;
            }
        }

        public ShaderSwitcher AddUnitsButtonShaderSwitcher
        {
            get
            {
                return _addUnitsButtonShaderSwitcher;
            }
        }

        public void SetUnitIcon(AsyncSprite icon)
        {
            _unitIcon.SetSprite(icon);
        }
        public void SetUnitName(string value)
        {
            _unitName.text = value;
        }

        public void SetSliderValue(float sliderValue)
        {
            // Writes the slider value directly; the slider's upper end is the one set by
            // SetMaxUnitCount.
            _slider.value = sliderValue;
        }

        public void SetAddUnitButtonText(string value)
        {
            _addUnitsButtonText.text = value;
        }

        public void SetMaxUnitCountText(string value)
        {
            _maxUnitCountText.text = value;
        }

        public void SetMaxUnitCount(int value)
        {
            _maxUnitCount.text = PriceFormat.FormatWhite(value);
            // The maximum goes to both the label and the slider's maxValue, so the slider range
            // matches the shown count. For example, 40 lets the slider reach 40.
            _slider.maxValue = value;
        }

        public void SetSelectUnitCount(int value)
        {
            // Formats the selected count the same way as the maximum, so the two labels read
            // alike.
            _selectUnitCount.text = PriceFormat.FormatWhite(value);
        }
    }
}
