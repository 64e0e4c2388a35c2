/*
 * Shows a capacity bar as a slider plus a "current/max" label; either setter rewrites the label
 * from both cached values, so they may be set in any order, and 7 and 20 give 7/20.
 */
using Common.Data;
using Pirates.Records;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class CreateUnitProgressViewContainer : MonoBehaviour
	{
		[SerializeField]
		private Slider _progressSlider;
		[SerializeField]
		private Text _progressText;

		private int _currentValue;
		private int _maxValue;

		public void SetMaxValue(int value)
		{
			_maxValue = value;
			_progressSlider.maxValue = value;
			_progressText.text = _currentValue + "/" + _maxValue;
		}

		public void SetCurrentValie(int value)
		{
			_currentValue = value;
			_progressSlider.value = value;
			_progressText.text = _currentValue + "/" + _maxValue;
		}
	}
}
