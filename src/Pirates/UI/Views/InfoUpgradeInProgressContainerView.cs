/*
 * The in-progress section of the info/upgrade window, with a progress slider, a remaining time
 * label, a unit count and four buttons (cancel, boost, complete and clan help). Initialize stores
 * the localization manager, wires each present button to its event and sets the starting layout.
 * After that, CompleteState and ClanHelpState decide which of the boost, complete and clan help
 * buttons is visible. Localize depends on the manager stored by Initialize, so Initialize must be
 * called first.
 */
using System;
using DG.Tweening;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeInProgressContainerView : MonoBehaviour 
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _trainingUnitCount;
        [SerializeField] private Button _discardUpgradeButton;
        [SerializeField] private Button _boostUpgradeButton;
        [SerializeField] private Button _completeButton;
        [SerializeField] private Button _clanHelpButton;
        [SerializeField] private Text _discardButtonText;
        [SerializeField] private Text _boostButtonText;
        [SerializeField] private Text _completeButtonText;
        [SerializeField] private Text _clanHelpButtonText;
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Text _progressText;
        [SerializeField] private ShaderSwitcher _boostButtonShaderSwitcher;
        
        /// <summary>
        /// Starts false, which matches the layout Initialize sets: boost shown and complete hidden.
        /// </summary>
        private bool                      _completeState;

        /// <summary>
        /// Null until Initialize runs. Localize reads it without a check.
        /// </summary>
        private LocalizationManager _localizationManager;
        
        private readonly OneListener       _onCancelUpgrade = new OneListener();
        private readonly OneListener       _onBoostUpgrade  = new OneListener();
        private readonly OneListener       _onComplete      = new OneListener();
        private readonly OneListener       _onClanHelp      = new OneListener();
        /// <summary>
        /// Raised by CompleteState with the new state, only when that state changes.
        /// </summary>
        private readonly OneListener<bool> _completedStateChangedListener = new OneListener<bool>();

        public event Action CANCEL_UPGRADE
        {
            add => _onCancelUpgrade.Add(value);
            remove => _onCancelUpgrade.Remove(value);
        }
        
        public event Action BOOST_UPGRADE
        {
            add => _onBoostUpgrade.Add(value);
            remove => _onBoostUpgrade.Remove(value);
        }
        
        public event Action COMPLETE_UPGRADE
        {
            add => _onComplete.Add(value);
            remove => _onComplete.Remove(value);
        }

        public event Action CLAN_HELP
        {
            add => _onClanHelp.Add(value);
            remove => _onClanHelp.Remove(value);
        }

        public event Action<bool> COMPLETED_STATE_CHANGED
        {
            add => _completedStateChangedListener.Add(value);
            remove => _completedStateChangedListener.Remove(value);
        }
        
        internal Button BoostUpgradeButton => _boostUpgradeButton;

        /// <summary>
        /// Every button is null-checked here, so a missing button only loses its event. The
        /// starting layout shows boost and hides complete, and leaves the clan help button as it
        /// is.
        /// </summary>
        public void Initialize(LocalizationManager localizationManager)
        {
            _localizationManager = localizationManager;
            
            if (_discardUpgradeButton != null)
            {
                _discardUpgradeButton.onClick.AddListener(_onCancelUpgrade.Invoke);
            }
            
            if (_boostUpgradeButton != null)
            {
                _boostUpgradeButton.onClick.AddListener(_onBoostUpgrade.Invoke);
            }

            if (_completeButton != null)
            {
                _completeButton.onClick.AddListener(_onComplete.Invoke);
            }
            
            if(_clanHelpButton != null)
            {
                _clanHelpButton.onClick.AddListener(_onClanHelp.Invoke);
            }
            
            if (_boostUpgradeButton != null)
            {
                _boostUpgradeButton.gameObject.SetActive(true);
            }
            
            if (_completeButton != null)
            {
                _completeButton.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Does nothing unless the state changes. Because _completeState starts false, a first call
        /// with false leaves the Initialize layout alone. Unlike Initialize, it does not null-check
        /// the boost, complete or clan help button, so all three must be assigned. Both branches
        /// hide clan help, so ClanHelpState must run afterwards to show it. Subscribers are
        /// notified after the buttons are switched.
        /// </summary>
        public void CompleteState(bool value)
        {
            if (_completeState != value)
            {
                _completeState = value;
                if (value)
                {
                    _boostUpgradeButton.gameObject.SetActive(false);
                    _completeButton.gameObject.SetActive(true);
                    _clanHelpButton.gameObject.SetActive(false);
                }
                else
                {
                    _boostUpgradeButton.gameObject.SetActive(true);
                    _completeButton.gameObject.SetActive(false);
                    _clanHelpButton.gameObject.SetActive(false);
                }
                _completedStateChangedListener.SafeInvoke(value);
            }
        }
        
        /// <summary>
        /// When complete, it hides both clan help and boost. Otherwise the two buttons are
        /// opposite: value = true shows clan help and hides boost. Nothing changes when the clan
        /// help button is unassigned. Boost is not checked separately.
        /// </summary>
        public void ClanHelpState(bool value)
        {
            if (_completeState)
            {
                if (_clanHelpButton != null)
                {
                    _clanHelpButton.gameObject.SetActive(false);
                    _boostUpgradeButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_clanHelpButton != null)
                {
                    _clanHelpButton.gameObject.SetActive(value);
                    _boostUpgradeButton.gameObject.SetActive(!value);
                }
            }
        }

        /// <summary>
        /// The discard, boost and complete labels are written without null checks. Clan help and
        /// title are optional.
        /// </summary>
        public void Localize()
        {
            _discardButtonText.text = _localizationManager.Get(UIText.Cancel);
            _boostButtonText.text   = _localizationManager.Get("speed_up");
            _completeButtonText.text = _localizationManager.Get("free");
            if (_clanHelpButtonText != null)
            {
                _clanHelpButtonText.text = _localizationManager.Get("clan_help");
            }
            if (_titleText != null)
            {
                _titleText.text = _localizationManager.Get("unit_creation_process");
            }
        }

        public void SetCreateUnitCount(int unitCount)
        {
            _trainingUnitCount.text = unitCount.ToString();
        }

        public void SetRemainingTimeText(String convertTime)
        {
            _progressText.text = convertTime;
        }

        /// <summary>
        /// A Unity Slider clamps its value into the min..max range, so set the range before calling
        /// UpdateProgressBarValue.
        /// </summary>
        public void SetMinProgressBarValue(float value)
        {
            _progressSlider.minValue = value;
        }
        
        public void SetMaxProgressBarValue(float value)
        {
            _progressSlider.maxValue = value;
        }

        public void UpdateProgressBarValue(float value)
        {
            _progressSlider.value = value;
        }

        /// <summary>
        /// Inverted like ChangeButtonActive: value = true calls Switch(false).
        /// </summary>
        public void SetBoostButtonActive(bool value)
        {
            _boostButtonShaderSwitcher.Switch(!value);
        }
    }
}
