/*
 * Waits until the garrison unit-count slider is registered under its link key, then aims the
 * tutorial's slide, point and detect targets at it and listens for value changes. When the slider
 * reaches its maximum, the listener is removed, the UI selection is cleared, the event system is
 * switched off and on again, and the step completes. Dispose restores the default slide percent
 * and removes the listener if it is still attached.
 */
using UI.Windows;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.Events;
using System.Reflection;

namespace Pirates.Tutorial
{
    public sealed class DetectSelectTroopsForGarrison : TutorialWaitForExistKey
    {
        private CustomSlider _customSlider;
        public DetectSelectTroopsForGarrison() : base(UILinkKey.GarrisonEditUnitContainer_CountSlider) { }

        public override void Dispose()
        {
            base.Dispose();

            // Resets SlidePercent to 0.25, undoing the 1 that OnLinkExisted set while the step was
            // active.
            TutorialManager.SlidePercent = .25f;
            TutorialManager.SlideTarget = null;
            if (null != _customSlider)
                _customSlider.onValueChanged.RemoveListener(OnSliderValueChange);
        }

        protected override bool OnLinkExisted()
        {
            _customSlider = UILinkStorageManager.GetComponent<CustomSlider>(Key);
            _customSlider.onValueChanged.AddListener(OnSliderValueChange);
            TutorialManager.SlidePercent = 1f;
            TutorialManager.SlideTarget = _customSlider.GetComponent<RectTransform>();
            TutorialManager.PointTarget = _customSlider.GetComponent<RectTransform>();
            TutorialManager.DetectTarget = _customSlider.transform.GetChild(0) as RectTransform;
            // Returning false keeps the step running, so only OnSliderValueChange completes it.
            return false;
        }

        private void OnSliderValueChange(float value)
        {
            // Exact float equality with maxValue means only dragging fully to the end finishes the
            // step.
            if(value == _customSlider.maxValue)
            {
                _customSlider.onValueChanged.RemoveListener(OnSliderValueChange);

                EventSystemWrapper.current.SetSelectedGameObject(null);
                EventSystemWrapper.SetEnable(MethodBase.GetCurrentMethod().Name, false);

                EventSystemWrapper.SetEnable(MethodBase.GetCurrentMethod().Name, true);

                Complete(true);
            }
        }
    }
}
