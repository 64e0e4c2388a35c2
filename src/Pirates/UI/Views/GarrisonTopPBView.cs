/*
 * A progress bar with a current/max label. SetMaxText must come before SetCurrentValie, which
 * replaces the label with that text once current equals max.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
	public class GarrisonTopPBView : MonoBehaviour 
	{
		[SerializeField]
		private Text _title;
		[SerializeField]
		private Slider _progressSlider;
		[SerializeField]
		private Text _progressText;
		
		private int _currentValue;
		private int _maxValue;
		
		private string _maxText;
		
		public void Initialize()
		{
		}
		
		public void SetTitleText(string value)
		{
			_title.text = value;
		}
		
		public void SetMaxText(string value)
		{
			_maxText = value;
		}
		
		public void SetMaxValue(int value)
		{
			_maxValue = value;
			_progressSlider.maxValue = value;
			_progressText.text = PriceFormat.FormatWhite(_currentValue) + "/" + PriceFormat.FormatWhite(_maxValue);
		}
		
		public void SetCurrentValie(int value)
		{
			_currentValue = value;
			_progressSlider.value = value;
			// Example: 3 of 10 shows 3/10 and 10 of 10 shows the max text. SetMaxValue always
			// shows the numbers, even when they are equal.
			_progressText.text = _currentValue == _maxValue ? 
				_maxText : 
				PriceFormat.FormatWhite(_currentValue) + "/" + PriceFormat.FormatWhite(_maxValue);
		}
	}
}
