/*
 * Shop variant of the item view that adds a cost label, a buy button and an apply button whose
 * visibility the scroll sets. Button labels come from the Buy and Apply strings of
 * ObjectWindowEntity.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Utilities;

namespace Pirates.ObjectsWindow {

	public class ShopObjView : ObjView {

		#region Inspector

		[SerializeField]
		private Image _crystallImage;
		[SerializeField]
		private Text _costText;
		[SerializeField]
		private Button _buyButton;
		[SerializeField]
		private GameObject _applyButtonWrapper;
		[SerializeField]
		private Text _applyText;

		#endregion

		#region Property
		/// <summary>
		/// Write-only; it does nothing when the wrapper is not assigned.
		/// </summary>
		public bool SetActiveApplyButton {
			set {
				if(_applyButtonWrapper) {
					_applyButtonWrapper.SetActive(value);
				}
			}
		}
		#endregion

		#region Monobehaviours
		public void SetCost (int value) {

			if(!_costText) {
				return;
			}

			_costText.text = PriceFormat.FormatWhite(value);
		}
		
		/// <summary>
		/// The buy button is wired in Start and unwired in OnDestroy so the listener lives exactly
		/// as long as the view.
		/// </summary>
		protected override void Start () {
			base.Start ();

			if (_buyButton) {
				_buyButton.onClick.AddListener (OnButtonClick);
			}
		}

		protected override void OnDestroy () {
			base.OnDestroy ();
			if (_buyButton) {
				_buyButton.onClick.RemoveListener (OnButtonClick);
			}
		}
		#endregion

		#region BaseUnit
		/// <summary>
		/// Both labels are left unchanged until ObjectWindowEntity is set.
		/// </summary>
		protected override void SetButtonsLabel () {
			if (!ObjectWindowEntity) {
				return;
			}
			if (_buttonText) {
				_buttonText.text = ObjectWindowEntity.Buy;
			}
			if (_applyText) {
				_applyText.text = ObjectWindowEntity.Apply;
			}
		}
		#endregion
	}
}
