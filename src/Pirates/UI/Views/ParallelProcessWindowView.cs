/*
 * Unity view of the parallel process window: texts, a progress slider and one action button whose
 * label and sprite the mediator switches. Button and close clicks are exposed as events backed by
 * OneListener holders, and Initialize connects the Unity button to BUTTON_CLICK.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ParallelProcessWindowView : BaseWindowView
    {
        
        [SerializeField] private Text _mainText;
        [SerializeField] private Text _sliderTitle;
        [SerializeField] private Text _sliderText;
        [SerializeField] private Slider _slider;
        [SerializeField] private Button _accelerateButton;
        [SerializeField] private Text _accelerateButtonText;
        [SerializeField] private Image _accelerateButtonImage;

        /// <summary>
        /// Backing stores for the two events; the add and remove accessors forward handlers to
        /// them.
        /// </summary>
        private readonly OneListener _onButtonClick = new OneListener();
        private readonly OneListener _onCloseClick = new OneListener();

        public event Action BUTTON_CLICK
        {
            add { _onButtonClick.Add(value); }
            remove { _onButtonClick.Remove(value); }
        }

        public event System.Action CLOSE_CLICK
        {
            add { _onCloseClick.Add(value); }
            remove { _onCloseClick.Remove(value); }
        }

        /// <summary>
        /// Each call adds one more listener to the Unity button, and on a click every added
        /// listener invokes the BUTTON_CLICK holder.
        /// </summary>
        public void Initialize()
        {
            _accelerateButton.onClick.AddListener(_onButtonClick.Invoke);
        }

        public void SetMainText(string mainText)
        {
            _mainText.text = mainText;
        }

        public void SetSliderTitle(string messageText)
        {
            _sliderTitle.text = messageText;
        }

        public void UpdateTimerValue(string remainingTime)
        {
            _sliderText.text = remainingTime;
        }

        /// <summary>
        /// The maximum comes first; the mediator passes 0 and minus the total time, so slider
        /// values run from negative up to 0.
        /// </summary>
        public void SetBaseSliderValues(float maxValue, float minValue)
        {
            _slider.maxValue = maxValue;
            _slider.minValue = minValue;
        }
        public void SetSliderValue(float value)
        {
            _slider.value = value;
        }

        public void SetButtonText(string buttonText)
        {
            _accelerateButtonText.text = buttonText;
        }

        /// <summary>
        /// The image is assigned through AsyncImageUtils because the sprite is given as an
        /// AsyncSprite.
        /// </summary>
        public void SetButtonSprite(AsyncSprite buttonIcon)
        {
            AsyncImageUtils.SetSprite(_accelerateButtonImage, buttonIcon);
        }
    }
}
