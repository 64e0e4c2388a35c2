/*
 * Shows a queue-size block: a title, a slider with a caption, and add-all and remove-all buttons,
 * whose click handlers the caller attaches through the exposed buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views {
	public class TreatQueueSizeView : MonoBehaviour {
		[SerializeField]
		private Text _title;

		[SerializeField]
		private Slider _slider;
		
		[SerializeField]
		private Text _sliderText;

		[SerializeField]
		private Button _addAllButton;

		[SerializeField]
		private Text _addAllButtonText;

		[SerializeField]
		private Button _removeAllButton;

		[SerializeField]
		private Text _removeAllButtonText;

		public Button AddAllButton {
			get {
				return _addAllButton;
			}
		}
		
		public Button RemoveAllButton {
			get {
				return _removeAllButton;
			}
		}

		public void SetTitleText(string value) {
			_title.text = value;
		}
		
		public void SetSliderValue(int value) {
			_slider.value = value;
		}

		/// <summary>
		/// Unity's Slider clamps its value to the range, so set the maximum before calling
		/// SetSliderValue.
		/// </summary>
		public void SetSliderMaxValue(int value){
			_slider.maxValue = value;
		}
		
		/// <summary>
		/// The caption text is taken as given; it is not derived from the slider value.
		/// </summary>
		public void SetSliderText(string value) {
			_sliderText.text = value;
		}
		
		public void SetAddAllButtonText(string value) {
			_addAllButtonText.text = value;
		}

		public void SetRemoveAllButtonText(string value) {
			_removeAllButtonText.text = value;
		}
	}
}
