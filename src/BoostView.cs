/*
 * Fills one boost's icon, title and description into its optional widgets, then UpdateTimer
 * refreshes a progress slider and timer label; SetContent must run first, or the slider stays
 * unchanged.
 */
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;

public class BoostView : MonoBehaviour
{
    #region Fields
    [SerializeField]
    private ImageOverride _icon = null;
    [SerializeField]
    private Text _boostTitle = null;
    [SerializeField]
    private Text _boostDescription = null;
    [SerializeField]
    private Slider _timeSlider = null;
    [SerializeField]
    private Text _timerText = null;

    /// <summary>
    /// Stored before the MainItem check, so UpdateTimer reads whatever data was last passed in.
    /// </summary>
    private BuyAndUseObjectData _data = null;

    #endregion
    #region Methods
    public void SetContent(BuyAndUseObjectData data)
    {
        _data = data;
        if (!data || !data.MainItem)
        {
            return;
        }
        if (_icon)
        {
            _icon.SetSprite(data.MainItem.Icon);
        }
        if (_boostTitle)
        {
            _boostTitle.text = data.MainItem.Title;
        }
        if (_boostDescription)
        {
            _boostDescription.text = data.MainItem.Description;
        }
        if (_timeSlider)
        {
            _timeSlider.minValue = 0;
            // Unity's Slider clamps values to this range, so Progress above 1 shows as full.
            _timeSlider.maxValue = 1;
        }
    }
    public void UpdateTimer(float time, string timeFormatted)
    {
        if (_timeSlider && _data && _data.Boost != null)
        {
            _timeSlider.value = _data.Boost.Progress;
        }
        if (_timerText)
        {
            _timerText.text = timeFormatted;
        }
    }
    #endregion
}
