/*
 * Switches the upgrade panel between five states and passes data and clicks between the panel and
 * four child containers: resources, upgrade buttons, in-progress controls and blocking causes.
 * Initialize gives each child the localization manager and relays every child event through this
 * view's own events, so listeners subscribe here rather than on the children. Each skin method
 * records an InfoUpgardeState and shows only the children that state uses. The remaining setters
 * pass values straight to the child that owns the matching widget. Initialize must run before
 * clicks are expected, because the relays are wired only there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pirates.Managers;

namespace Pirates.UI.Views
{

    public class InfoUpgradeConditionalContainerView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _processTitle;
        [SerializeField]
        private InfoUpgradeResourceContainerView _resourceContainer;
        [SerializeField]
        private InfoUpgradeContainerView _upgradeContainer;
        [SerializeField]
        private InfoUpgradeInProgressContainerView _upgradeInProgressContainer;
        [SerializeField]
        private InfoUpgradeCauseContainerView _causeContainer;
        /// <summary>
        /// Written only by the skin methods and read through CurrentState.
        /// </summary>
        public InfoUpgardeState _currentState;

        /// <summary>
        /// One relay per child event. Each relay's Invoke is subscribed to a child event in
        /// Initialize, and the matching public event below adds and removes listeners on it.
        /// </summary>
        readonly OneListener _onUpgradeClick = new OneListener();
        readonly OneListener _onInstantUpgradeClick = new OneListener();
        readonly OneListener _onCancelUpgradeClick = new OneListener();
        readonly OneListener _onBoostUpgradeClick = new OneListener();
        readonly OneListener _onCompleteUpgradeClick = new OneListener();
        readonly OneListener<ValidationResult> _onCauseClick = new OneListener<ValidationResult>();
        readonly OneListener _onClanHelp = new OneListener();

        public event Action UPGRADE_CLICK {
            add { _onUpgradeClick.Add(value); }
            remove { _onUpgradeClick.Remove(value); }
        }

        public event Action INSTANT_UPGRADE_CLICK {
            add { _onInstantUpgradeClick.Add(value); }
            remove { _onInstantUpgradeClick.Remove(value); }
        }

        public event Action CANCEL_UPGRADE_CLICK {
            add { _onCancelUpgradeClick.Add(value); }
            remove { _onCancelUpgradeClick.Remove(value); }
        }

        public event Action BOOST_UPGRADE_CLICK {
            add { _onBoostUpgradeClick.Add(value); }
            remove { _onBoostUpgradeClick.Remove(value); }
        }

        public event Action COMPLETE_UPGRADE_CLICK {
            add { _onCompleteUpgradeClick.Add(value); }
            remove { _onCompleteUpgradeClick.Remove(value); }
        }

        /// <summary>
        /// Carries the ValidationResult of the clicked cause row, passed up from the cause
        /// container.
        /// </summary>
        public event Action<ValidationResult> CAUSE_CLICK {
            add { _onCauseClick.Add(value); }
            remove { _onCauseClick.Remove(value); }
        }

        public event Action CLAN_HELP
        {
            add { _onClanHelp.Add(value); }
            remove { _onClanHelp.Remove(value); }
        }

        /// <summary>
        /// Exposes the child buttons directly, so code in the same assembly can reach them without
        /// going through the children.
        /// </summary>
        internal Button UpgradeButton {
            get {
                return _upgradeContainer.UpgradeButton;
            }
        }

        internal Button BoostUpgradeButton
        {
            get
            {
                return _upgradeInProgressContainer.BoostUpgradeButton;
            }
        }

        public void Initialize(LocalizationManager localizationManager)
        {
            _resourceContainer.Initialize(localizationManager);
            _upgradeContainer.Initialize(localizationManager);
            _upgradeInProgressContainer.Initialize(localizationManager);
            _causeContainer.Initialize(localizationManager);
            _upgradeContainer.UPGRADE_CLICK += _onUpgradeClick.Invoke;
            _upgradeContainer.INSTANT_UPGRADE_CLICK += _onInstantUpgradeClick.Invoke;
            _upgradeInProgressContainer.BOOST_UPGRADE += _onBoostUpgradeClick.Invoke;
            _upgradeInProgressContainer.CANCEL_UPGRADE += _onCancelUpgradeClick.Invoke;
            _upgradeInProgressContainer.COMPLETE_UPGRADE += _onCompleteUpgradeClick.Invoke;
            _upgradeInProgressContainer.CLAN_HELP += _onClanHelp.Invoke;
            _causeContainer.CAUSE_CLICK += _onCauseClick.Invoke;
        }

        public InfoUpgardeState CurrentState {
            get {
                return _currentState;
            }
        }

        /// <summary>
        /// Returns the cause container's own dictionary, not a copy, so it reflects rows as
        /// AddCause and RemoveCause change them.
        /// </summary>
        public Dictionary<ValidationResult, InfoUpgradeCauseItemView> CausesCollection {
            get { 
                return _causeContainer.Collection;
            }
        }

        public int CurrentBuildingLevel { get; internal set; }

        /// <summary>
        /// Upgrade available: the resource costs and upgrade buttons are shown. The in-progress
        /// controls, the causes and the process title are hidden.
        /// </summary>
        public void SetUpgradeSkin()
        {
            _currentState = InfoUpgardeState.UPGRADE;
            _resourceContainer.gameObject.SetActive(true);
            _upgradeContainer.gameObject.SetActive(true);
            _upgradeInProgressContainer.gameObject.SetActive(false);
            _causeContainer.gameObject.SetActive(false);
            _processTitle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Upgrade running: only the in-progress controls and the process title are visible.
        /// </summary>
        public void SetUpgradeInProgressSkin()
        {
            _currentState = InfoUpgardeState.UPGRADE_IN_PROGRESS;
            _resourceContainer.gameObject.SetActive(false);
            _upgradeContainer.gameObject.SetActive(false);
            _upgradeInProgressContainer.gameObject.SetActive(true);
            _causeContainer.gameObject.SetActive(false);
            _processTitle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Uses the same visibility as the upgrade-in-progress skin. Only the recorded state
        /// differs, so callers tell the two apart through CurrentState.
        /// </summary>
        public void SetChangeTypeInProgressSkin()
        {
            _currentState = InfoUpgardeState.CHANGE_TYPE_IN_PROGRESS;
            _resourceContainer.gameObject.SetActive(false);
            _upgradeContainer.gameObject.SetActive(false);
            _upgradeInProgressContainer.gameObject.SetActive(true);
            _causeContainer.gameObject.SetActive(false);
            _processTitle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Upgrade blocked: only the cause list is visible, so the rows added through AddCause are
        /// what the player sees.
        /// </summary>
        public void SetCantUpgradeSkin()
        {
            _currentState = InfoUpgardeState.CANT_UPGRADE;
            _resourceContainer.gameObject.SetActive(false);
            _upgradeContainer.gameObject.SetActive(false);
            _upgradeInProgressContainer.gameObject.SetActive(false);
            _causeContainer.gameObject.SetActive(true);
            _processTitle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides every child container and the process title. No skin toggles _title, so the title
        /// stays visible in all five states.
        /// </summary>
        public void BuildingMaxLevelSkin() {
            _currentState = InfoUpgardeState.BUILDING_MAX_LEVEL;
            _resourceContainer.gameObject.SetActive(false);
            _upgradeContainer.gameObject.SetActive(false);
            _upgradeInProgressContainer.gameObject.SetActive(false);
            _causeContainer.gameObject.SetActive(false);
            _processTitle.gameObject.SetActive(false);
        }

        /// <summary>
        /// A level of -1, the default, means no level is shown. SetTitleText("Fort", 3) gives "Fort
        /// 3", while SetTitleText("Fort") gives "Fort". Any other value, including zero or other
        /// negatives, is appended after a space.
        /// </summary>
        public void SetTitleText(string title, int level = -1)
        {
            if (level != -1) {
                _title.text = title + " " + level;
            } else {
                _title.text = title;
            }
        }

        public void SetProcessTitleText(string processTitle)
        {
            _processTitle.text = processTitle;
        }

        /// <summary>
        /// Resets only the resource and cause lists. Times, prices and progress values in the other
        /// children keep their last values until they are set again.
        /// </summary>
        public void ClearData()
        {
            _resourceContainer.ClearData();
            _causeContainer.ClearData();
        }

        /// <summary>
        /// index chooses the column in the resource container, where even values go left and odd
        /// values go right.
        /// </summary>
        public void AddResources(int id, int count, bool available, int index)
        {
            _resourceContainer.AddResource(id, count, available, index);
        }

        /// <summary>
        /// The resource container sorts this list by requirement id before laying it out, so the
        /// order of the list passed in does not affect placement.
        /// </summary>
        public void AddResources(System.Collections.Generic.List<ValidationResult> resources)
        {
            _resourceContainer.AddResource(resources);
        }

        public void UpdateResourceValidation(int resourceId, bool isValid)
        {
            _resourceContainer.UpdateResourceValidation(resourceId, isValid);
        }

        public void SetUpgradeTime(string convertTime)
        {
            _upgradeContainer.SetUpgradeTime(convertTime);
        }

        public void SetPriceForInstantUpgrade(int crystalCount)
        {
            _upgradeContainer.SetInstantUpgradePrice(crystalCount);
        }

        /// <summary>
        /// Sets both progress bar bounds together, minimum first. UpdateUpgradeSlider then sets the
        /// current value.
        /// </summary>
        public void SetUpgradeProgressValues(float minValue, float maxValue)
        {
            _upgradeInProgressContainer.SetMinProgressBarValue(minValue);
            _upgradeInProgressContainer.SetMaxProgressBarValue(maxValue);
        }

        public void SetUpgradeProgressText(string convertRemainingTime)
        {
            _upgradeInProgressContainer.SetRemainingTimeText(convertRemainingTime);
        }

        public void UpdateUpgradeSlider(float value)
        {
            _upgradeInProgressContainer.UpdateProgressBarValue(value);
        }

        public void CompleteUpgradeState(bool value)
        {
            _upgradeInProgressContainer.CompleteState(value);
        }

        public void ClanHelpState(bool value)
        {
            _upgradeInProgressContainer.ClanHelpState(value);
        }

        /// <summary>
        /// Passed on unchanged; the upgrade container negates the flag before driving its shader
        /// switch.
        /// </summary>
        public void SetUpgradeButtonActive(bool active) {
            _upgradeContainer.SetUpgradeButtonActive(active);
        }

        public void AddCause(AsyncSprite causeIcon, string message, string buttonText, ValidationResult validationResult)
        {
            _causeContainer.AddCause(causeIcon, message, buttonText, validationResult);
        }

        public void RemoveCause(ValidationResult validationResult)
        {
            _causeContainer.RemoveCause(validationResult);
        }

        /// <summary>
        /// Refreshes the fixed labels of three children. The cause container is left out because
        /// AddCause already supplies its texts as finished strings.
        /// </summary>
        public void Localize()
        {
            _resourceContainer.Localize();
            _upgradeContainer.Localize();
            _upgradeInProgressContainer.Localize();
        }
    }
}
