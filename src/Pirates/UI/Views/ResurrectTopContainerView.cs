/*
 * Drives the top area of a resurrection window: hint texts, a queue slider with an "n / max"
 * caption, an instant-resurrection price and button, and add-all and remove-all buttons. Callers
 * fill texts through the setters and pick one of three layouts by calling a state method. The
 * buttons are exposed so the caller attaches its own click handlers.
 */
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views {
	public class ResurrectTopContainerView : MonoBehaviour {
		[SerializeField]
		private GameObject _hintTopContainer;
		[SerializeField]
		private Text _hintTopContainerText;
		[SerializeField]
		private GameObject _progressBarContainer;
		[SerializeField]
		private Slider _queueSlider;
		[SerializeField]
		private Text _sliderText;
		[SerializeField]
		private GameObject _resurrectionContainer;
		[SerializeField]
		private Text _resurrectionPrice;
		[SerializeField]
		private Button _resurrectionButton;
		[SerializeField]
		private Text _resurrectionButtonText;
		[SerializeField]
		private Button _addAllButton;
		[SerializeField]
		private Text _addAllButtonText;
		[SerializeField]
		private Button _removeAllButton;
		[SerializeField]
		private Text _removeAllButtonText;
		[SerializeField]
		private GameObject _centerHintContainer;
		[SerializeField]
		private Text _centerHintText;
		/// <summary>
		/// Cached so SetSelectUnitCount can print the maximum. Call SetMaxQueueSize first, or the
		/// caption shows the old maximum or the default 0.
		/// </summary>
		private int _maxQueueSize;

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

		public Button InstantResurrection {
			get {
				return _resurrectionButton;
			}
		}

		public void SetTopHintText(string text) {
			_hintTopContainerText.text = text;
		}

		public void SetCenterHintText(string text) {
			_centerHintText.text = text;
		}

		/// <summary>
		/// The double is cast to decimal before formatting, and a NaN, infinite or out-of-range
		/// value makes that cast throw OverflowException.
		/// </summary>
		public void SetInstantPrice(double text) {
			_resurrectionPrice.text = PriceFormat.Format((decimal)text);
		}

		public void SetResurrectButtontext(string text) {
			_resurrectionButtonText.text = text;
		}

		public void SetAddAllButtonText(string value) {
			_addAllButtonText.text = value;
		}

		public void SetRemoveAllButtonText(string value) {
			_removeAllButtonText.text = value;
		}

		public void SetMaxQueueSize(int value) {
			_maxQueueSize = value;
			_queueSlider.maxValue = _maxQueueSize;
		}

		/// <summary>
		/// For max 20 and value 5, the slider sits at 5 and the caption is FormatWhite(5) + " / " +
		/// FormatWhite(20).
		/// </summary>
		public void SetSelectUnitCount(int value) {
			_queueSlider.value = value;
			_sliderText.text = PriceFormat.FormatWhite(value) + " / " + PriceFormat.FormatWhite(_maxQueueSize);
		}

		/// <summary>
		/// With an empty queue, add-all is offered and remove-all is hidden; the has-units state
		/// below is the reverse.
		/// </summary>
		public void SetQueueIsEmptyState() {
			_hintTopContainer.gameObject.SetActive(true);
			_progressBarContainer.gameObject.SetActive(true);
			_resurrectionContainer.gameObject.SetActive(true);
			_addAllButton.gameObject.SetActive(true);
			_removeAllButton.gameObject.SetActive(false);
			_centerHintContainer.gameObject.SetActive(false);
		}

		public void SetQueueHasUnitsState() {
			_hintTopContainer.gameObject.SetActive(true);
			_progressBarContainer.gameObject.SetActive(true);
			_resurrectionContainer.gameObject.SetActive(true);
			_addAllButton.gameObject.SetActive(false);
			_removeAllButton.gameObject.SetActive(true);
			_centerHintContainer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Leaves the add-all and remove-all buttons in whatever state the previous call set.
		/// </summary>
		public void SetNotKilledUnitState() {
			_hintTopContainer.gameObject.SetActive(true);
			_progressBarContainer.gameObject.SetActive(false);
			_resurrectionContainer.gameObject.SetActive(false);
			_centerHintContainer.gameObject.SetActive(true);
		}
	}
}
