/*
 * Fills a slider and labels from BuyAndUseObjectData, then switches from a not-activated label to
 * a timer as updates arrive. SetContent comes first: it sets the slider range, shows the
 * not-activated label and hides the timer wrapper. UpdateTimer then moves the slider and timer
 * text and swaps that visibility. Each serialized reference is null-checked, so an unassigned one
 * is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipStatusView : MonoBehaviour
{
    [SerializeField] Text _vipStatus;
    [SerializeField] Slider _processSlider;
    [SerializeField] Text _activeLbl;
    [SerializeField] Text _timer;
    [SerializeField] Text _nonActivated;
    [SerializeField] GameObject _timerWrapper;

    Pirates.UI.WindowsData.BuyAndUseObjectData _data;
    public void SetContent(Pirates.UI.WindowsData.BuyAndUseObjectData data)
	{
        if (!data)
            return;

        if (_processSlider)
        {
            _processSlider.minValue = 0;
            // maxValue is set before value because the slider clamps value to its range; with max
            // 10 and progress 12 the slider shows 10.
            _processSlider.maxValue = data.MaxProgressValue;
            _processSlider.value = data.ProgressValue;
        }

        if (_activeLbl)
            _activeLbl.text = data.ProgressName;

        if (_nonActivated)
            _nonActivated.text = data.NotActive;
        if (_timer)
            _timer.text = data.TimeLeft;
        if (_vipStatus)
            _vipStatus.text = data.ProgressTitle;

        if (_nonActivated)
            _nonActivated.gameObject.SetActive(true);
        
        if (_timerWrapper)
            _timerWrapper.SetActive(false);
    }

    public void UpdateTimer(float time, string timeFormated)
    {
        if (_processSlider)
            _processSlider.value = time;
        if (_timer)
            _timer.text = timeFormated;
        // The activeSelf checks mean only the first call after SetContent changes visibility.
        if (_nonActivated && _nonActivated.gameObject.activeSelf)
            _nonActivated.gameObject.SetActive(false);
        if (_timerWrapper && !_timerWrapper.activeSelf)
            _timerWrapper.SetActive(true);
    }
}
