/*
 * Shows a countdown-style progress panel. SetContent sets the title, the free button's visibility
 * and the slider range, and UpdateTimer then moves the slider and time text on each tick. The free
 * button calls the OnFreeButtonPressHandler of the data stored by the last SetContent.
 */
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;

public class ProgressExpView : MonoBehaviour
{
	[SerializeField] private Text   _processName;
	[SerializeField] private Slider _progressSlider;
	[SerializeField] private Text   _time;
	[SerializeField] private Button _freeButton;
	[SerializeField] private Image  _progressTimer;
	[SerializeField] private Text   _freeButtonTxt;
	[SerializeField] private Text _additionalText;
	private BuyAndUseObjectData _data;

	public void SetContent(BuyAndUseObjectData data, BuyAndUseObjectData entitys)
	{
		if(!data) return;
		_data = data;
		if (_processName)
		{
			_processName.text = data.ProgressTitle;
		}

		SetActiveFreeButton = data.ShowFreeButton;
		if (_progressSlider)
		{
			_progressSlider.maxValue = Mathf.Abs(data.MaxProgressValue);
			_progressSlider.minValue = data.MinProgressValue;
			// The slider fills as remaining time falls: max 60 and progress 15 give 45. A negative
			// MaxProgressValue keeps the absolute range but flips the fill to right-to-left.
			_progressSlider.value = _progressSlider.maxValue - data.ProgressValue;
			_progressSlider.direction = data.MaxProgressValue < 0 ? Slider.Direction.RightToLeft : Slider.Direction.LeftToRight;
		}
		// Without the second data object, the free-button text and the additional text are left
		// unchanged.
		if(!entitys) return;
		if (_freeButtonTxt)
		{
			_freeButtonTxt.text = entitys.FreeText;
		}
		if (_additionalText)
		{
			_additionalText.text = data.AdditionalTitleText;
		}
	}

	public bool SetActiveFreeButton
	{
		set
		{
			if (_freeButton && _freeButton.transform.parent)
			{
				_freeButton.transform.parent.gameObject.SetActive(value);
			}
		}
	}

	public void UpdateTimer(float val, string valFormatted)
	{
		if (_progressSlider)
		{
			_progressSlider.value = _progressSlider.maxValue - val;
		}
		if (_time)
		{
			_time.text = valFormatted;
		}
	}

	private void Start()
	{
		if (_freeButton)
		{
			_freeButton.onClick.AddListener(OnFreeButtonHandler);
		}
	}
	private void OnDestroy()
	{
		if (_freeButton)
		{
			_freeButton.onClick.RemoveListener(OnFreeButtonHandler);
		}
	}

	private void OnFreeButtonHandler()
	{
		if(_data == null || _data.OnFreeButtonPressHandler == null) return;
		_data.OnFreeButtonPressHandler();
	}
}
