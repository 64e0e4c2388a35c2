/*
 * Shows the create-treatment panel in two layouts. The waiting layout has a title, required
 * resources, a creation time, and create and instant-create buttons; the in-progress layout has a
 * progress slider and cancel and accelerate buttons. Initialize sets up the resource sub-view and
 * routes the four button clicks to CREATE_CLICK, INSTANT_CLICK, CANCEL_CLICK and ACCELERATE_CLICK.
 * Callers switch layouts with SetWaitingCreateState and SetResearchInProgressState, fill the
 * resource list through AddRecource and empty it with ClearResources or Clear.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views {
	public class TreatCreateContainerView : MonoBehaviour {

        [SerializeField]
        private GameObject _titleContainer;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private CreateUnitResourceContainerView _resourceContainerView;
		
		[SerializeField]
		private GameObject _createHealContainer;

		[SerializeField]
		private Text _createTime;

		[SerializeField]
        private Button _createButton;

		[SerializeField]
		private Text _createButtonTitle;

		[SerializeField]
		private Text _instantPrice;

		[SerializeField]
		private Button _instantCreateButton;
		
		[SerializeField]
		private Text _instantCreateButtonTitle;
		
		[SerializeField]
		private GameObject _createInProgressContainer;
		
		[SerializeField]
		private Button _cancelButton;

		[SerializeField]
		private Text _cancelButtonTitle;

		[SerializeField]
		private Button _accelerateButton;

		[SerializeField]
		private Text _accelerateButtonTitle;

		[SerializeField]
		private Text _createInProgressTitle;

		[SerializeField]
		private Slider _progressSlider;

		[SerializeField]
		private Text _progresSliderTitle;

		private readonly OneListener _onCreateClick = new OneListener();
		public event Action CREATE_CLICK {
			add {
				_onCreateClick.Add(value);
			}
			remove {
				_onCreateClick.Remove(value);
			}
		}

		private readonly OneListener _onInstantClick = new OneListener();
		public event Action INSTANT_CLICK {
			add {
				_onInstantClick.Add(value);
			}
			remove {
				_onInstantClick.Remove(value);
			}
		}

		private readonly OneListener _onCancelClick = new OneListener();
		public event Action CANCEL_CLICK {
			add {
				_onCancelClick.Add(value);
			}
			remove {
				_onCancelClick.Remove(value);
			}
		}

		private readonly OneListener _onAccelerateClick = new OneListener();
		public event Action ACCELERATE_CLICK {
			add {
				_onAccelerateClick.Add(value);
			}
			remove {
				_onAccelerateClick.Remove(value);
			}
		}
		
		/// <summary>
		/// Must run before the buttons raise any event. The resource sub-view is initialized first
		/// so it is ready before resources are added.
		/// </summary>
		public void Initialize() {
			this._resourceContainerView.Initialize();
			
			this._createButton.onClick.AddListener(this._onCreateClick.Invoke);
			this._instantCreateButton.onClick.AddListener(this._onInstantClick.Invoke);
			this._cancelButton.onClick.AddListener(this._onCancelClick.Invoke);
			this._accelerateButton.onClick.AddListener(this._onAccelerateClick.Invoke);
		}

        public void SetTitleText(string text)
        {
            _title.text = text;
        }

		public void SetTreatInProgressTitle(string text) {
			this._createInProgressTitle.text = text;
		}

		public void SetTreatButtonText(string text) {
			_createButtonTitle.text = text;
		}

		public void SetInstantCreateButtonText(string text) {
			_instantCreateButtonTitle.text = text;
		}

		public void SetCancelButtonText(string text) {
			_cancelButtonTitle.text = text;
		}

		public void SetAccelerateButtonText(string text) {
			_accelerateButtonTitle.text = text;
		}
		
		/// <summary>
		/// The min, max and value setters all act on one slider. Unity's Slider clamps the value to
		/// its range, so set the bounds before the value; for bounds 0 to 60 and value 15, the bar
		/// shows a quarter.
		/// </summary>
		public void SetMinSLiderValue(float minValue) {
			this._progressSlider.minValue = minValue;
		}
		
		public void SetMaxSliderValue(float maxValue) {
			this._progressSlider.maxValue = maxValue;
		}
		
		public void SetProgressBarValue(float value) {
			this._progressSlider.value = value;
		}

		public void SetProgressBartitle(string value) {
			this._progresSliderTitle.text = value;
		}

		public void SetCreateTime(string createTime) {
			this._createTime.text = createTime;
		}

		/// <summary>
		/// Written with plain ToString, unlike the other price fields in these views, which go
		/// through PriceFormat.
		/// </summary>
		public void SetInstantPrice(int instantPrice) {
			this._instantPrice.text = instantPrice.ToString();
		} 
		
		/// <summary>
		/// Shows only the in-progress container and hides the title, the resources and the create
		/// block.
		/// </summary>
		public void SetResearchInProgressState() {
            this._titleContainer.gameObject.SetActive(false);
            this._resourceContainerView.gameObject.SetActive(false);
			this._createInProgressContainer.gameObject.SetActive(true);
			this._createHealContainer.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// The inverse of SetResearchInProgressState: every container it hid is shown, and the
		/// progress container is hidden.
		/// </summary>
		public void SetWaitingCreateState() {
            this._titleContainer.gameObject.SetActive(true);
            this._resourceContainerView.gameObject.SetActive(true);
			this._createInProgressContainer.gameObject.SetActive(false);
			this._createHealContainer.gameObject.SetActive(true);
		}

		/// <summary>
		/// Each call adds one entry through the resource sub-view, and isValid is passed on
		/// unchanged for that view to use.
		/// </summary>
		public void AddRecource(int id, int count, bool isValid) {
			this._resourceContainerView.AddResource(id, count, isValid);
		}

		public void ClearResources() {
			this._resourceContainerView.ClearData();
		}
		
		/// <summary>
		/// Does the same as ClearResources: only the resource list is emptied, while texts and
		/// slider are left as they are.
		/// </summary>
		public void Clear() {
			this._resourceContainerView.ClearData();
		}
	}
}
