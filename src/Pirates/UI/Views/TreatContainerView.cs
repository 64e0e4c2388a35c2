/*
 * Shows a treatment panel with a normal treat button showing a time and an instant treat button
 * showing a formatted price. Initialize wires both buttons to listener objects, so handlers added
 * through TREAT_CLICK and INSTANT_TREAT_CLICK are reached only after it has run.
 */
using System;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views{
	public class TreatContainerView : MonoBehaviour{
		[SerializeField]
		private Button _treatButton;

		[SerializeField]
		private Button _instantTreatButton;

		[SerializeField]
		private Text _treatBlockTitle;
		
		[SerializeField]
		private Text _instantTreatBlockTitle;

		[SerializeField]
		private Text _treatButtonText;

		[SerializeField]
		private Text _instantTreatButtonText;

		[SerializeField]
		private Text _treatTime;

		[SerializeField]
		private Text _instantTreatPrice;

	    [SerializeField]
	    private ShaderSwitcher _treatButtonShaderSwitcher;

        /// <summary>
        /// Handlers attached through TREAT_CLICK are stored here and invoked by the treat button
        /// once Initialize has hooked it up.
        /// </summary>
        private readonly OneListener _onTreatClick = new OneListener();
		public event Action TREAT_CLICK {
			add {
				_onTreatClick.Add(value);
			}
			remove {
				_onTreatClick.Remove(value);
			}
		}

		private readonly OneListener _onInstantTreatClick = new OneListener();
		public event Action INSTANT_TREAT_CLICK {
			add {
				_onInstantTreatClick.Add(value);
			}
			remove {
				_onInstantTreatClick.Remove(value);
			}
		}

		/// <summary>
		/// Call once, because each call adds another onClick listener, and a second call would make
		/// each click invoke the listener twice.
		/// </summary>
		public void Initialize() {
			_treatButton.onClick.AddListener(_onTreatClick.Invoke);
			_instantTreatButton.onClick.AddListener(_onInstantTreatClick.Invoke);
		}

		public void SetTreatButtonText(string value) {
			_treatButtonText.text = value;
		}
		
		public void SetInstantTreatButtonText(string value) {
			_instantTreatButtonText.text = value;
		}

		public void SetTreatBlockText(string value) {
			_treatBlockTitle.text = value;
		}
		
		public void SetInstantTreatBlockText(string value) {
			_instantTreatBlockTitle.text = value;
		}

		public void SetUpgradeTime(string upgradeTime) {
			_treatTime.text = upgradeTime;
		}

		public void SetInstantUpgradePrice(int price) {
			_instantTreatPrice.text = PriceFormat.Format(price);
		}

	    public void SetTreatButtonActive(bool value)
	    {
            // The flag is inverted before it reaches the shader switcher, so true calls
            // Switch(false).
            _treatButtonShaderSwitcher.Switch(!value);
	    }
	}
}
