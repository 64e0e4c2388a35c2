/*
 * Shows a treatment that is running: a title, a progress slider with a remaining-time caption, and
 * cancel and boost buttons. Initialize routes button clicks to CANCEL_TREAT and BOOST_TREAT, and
 * callers then push text and progress values through the setters.
 */
using System;
using Pirates.Managers;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views {
	public class TreatInProgressContainerView : MonoBehaviour {
		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Button _discardUpgradeButton;
		
		[SerializeField]
		private Button _boostUpgradeButton;
        [SerializeField]
        private ShaderSwitcher _boostUpgradeButtonShaderSwitcher;
		
		[SerializeField]
		private Text _discardButtonText;
		
		[SerializeField]
		private Text _boostButtonText;
		
		[SerializeField]
		private Slider _progressSlider;

		[SerializeField]
		private Text _progressText;

		private bool _completeState;
		private LocalizationManager _localizationManager;
		
		private readonly OneListener _onCancelUpgrade = new OneListener();
		public event Action CANCEL_TREAT {
			add {
				_onCancelUpgrade.Add(value);
			}
			remove {
				_onCancelUpgrade.Remove(value);
			}
		}
		
		private readonly OneListener _onBoostUpgrade = new OneListener();
		public event Action BOOST_TREAT {
			add {
				_onBoostUpgrade.Add(value);
			}
			remove {
				_onBoostUpgrade.Remove(value);
			}
		}
		
		/// <summary>
		/// Each button is null-checked, so a prefab without a cancel or boost button still
		/// initializes, and the event for the missing button never fires.
		/// </summary>
		public void Initialize() {
			if (_discardUpgradeButton != null){				
				_discardUpgradeButton.onClick.AddListener(_onCancelUpgrade.Invoke);
			}
			
			if (_boostUpgradeButton != null){
				_boostUpgradeButton.onClick.AddListener(_onBoostUpgrade.Invoke);
			}
		}

        public void Localize()
        {
        }

	    public void SetBoostButtonActive(bool value)
	    {
            // The flag is inverted before the switcher, so SetBoostButtonActive(true) calls
            // Switch(false).
            _boostUpgradeButtonShaderSwitcher.Switch(!value);
	    }

		public void SetTitleText(string value){
			_titleText.text = value;
		}

		public void SetCancelButtonText(string value){
			_discardButtonText.text = value;
		}

		public void SetAccelerateButtonText(string value){
			_boostButtonText.text = value;
		}

		/// <summary>
		/// Takes an already formatted string; no time conversion happens here.
		/// </summary>
		public void SetRemainingTimeText(string convertTime){
			_progressText.text = convertTime;
		}

		/// <summary>
		/// Set min and max before SetProgressBarValue, because the slider clamps the value into its
		/// current range.
		/// </summary>
		public void SetMinProgressBarValue(float value){
			_progressSlider.minValue = value;
		}

		public void SetMaxProgressBarValue(float value){
			_progressSlider.maxValue = value;
		}

		public void SetProgressBarValue(float value){
			_progressSlider.value = value;
		}
	}
}
