/*
 * Holds the two upgrade actions: a normal upgrade with its duration and an instant upgrade with
 * its crystal price. Initialize stores the localization manager and connects both buttons to the
 * relays behind UPGRADE_CLICK and INSTANT_UPGRADE_CLICK. Localize later fills the fixed labels,
 * and the setters write the duration, the price and any custom texts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pirates.Managers;

namespace Pirates.UI.Views
{
    public class InfoUpgradeContainerView : MonoBehaviour
    {
        [SerializeField]
        private Button _upgradeButton;
        [SerializeField]
        private Button _instantUpgradeButton;
        /// <summary>
        /// Controls the upgrade button's look and is driven only by SetUpgradeButtonActive.
        /// </summary>
        [SerializeField]
        private ShaderSwitcher _upgardeButtonShaderSwitcher;
        [SerializeField]
        private Text _upgradeBlockTitle;
        [SerializeField]
        private Text _instantUpgradeBlockTitle;
        [SerializeField]
        private Text _upgradeButtonText;
        [SerializeField]
        private Text _instantUpgradeButtonText;
        [SerializeField]
        private Text _upgradeTime;
        [SerializeField]
        private Text _instantUpgardePrice;

        LocalizationManager _localizationManager;

        readonly OneListener _onUpgradeClick = new OneListener();
        readonly OneListener _onInstantUpgradeClick = new OneListener();

        public event Action UPGRADE_CLICK {
            add { _onUpgradeClick.Add(value); }
            remove { _onUpgradeClick.Remove(value); }
        }

        public event Action INSTANT_UPGRADE_CLICK {
            add { _onInstantUpgradeClick.Add(value); }
            remove { _onInstantUpgradeClick.Remove(value); }
        }

        internal Button UpgradeButton {
            get {
                return _upgradeButton;
            }
        }

        /// <summary>
        /// Must run before Localize, which reads the stored manager, and before button presses are
        /// expected to reach subscribers. Each call adds another onClick listener to both buttons.
        /// </summary>
        public void Initialize(LocalizationManager localizationManager)
        {
            _localizationManager = localizationManager;
            _upgradeButton.onClick.AddListener(_onUpgradeClick.Invoke);
            _instantUpgradeButton.onClick.AddListener(_onInstantUpgradeClick.Invoke);
        }

        public void SetUpgradeButtonText(string value)
        {
            _upgradeButtonText.text = value;
        }

        public void SetInstantUpgradeButtonText(string value)
        {
            _instantUpgradeButtonText.text = value;
        }

        public void SetUpgradeBlockText(string value)
        {
            _upgradeBlockTitle.text = value;
        }

        public void SetInstantUpgradeBlockText(string value)
        {
            _instantUpgradeBlockTitle.text = value;
        }

        /// <summary>
        /// The flag is negated before switching: active true calls Switch(false), and active false
        /// calls Switch(true). Only the look changes; the button's onClick relay stays connected.
        /// </summary>
        public void SetUpgradeButtonActive(bool value) {
            _upgardeButtonShaderSwitcher.Switch(!value);
        }

        public void Localize()
        {
            // Unity's bool check on each Text skips a label that is unassigned or destroyed, so a
            // prefab missing one label still localizes the others.
            if (_upgradeButtonText) {
                _upgradeButtonText.text = _localizationManager.Get(UIText.Upgrade);
            }
            if (_instantUpgradeButtonText) {
                _instantUpgradeButtonText.text = _localizationManager.Get(UIText.Instant);
            }
            if (_upgradeBlockTitle) {
                _upgradeBlockTitle.text = _localizationManager.Get(UIText.BuildingUpgardeResources);
            }
            if (_instantUpgradeBlockTitle) {
                _instantUpgradeBlockTitle.text = _localizationManager.Get(UIText.UpgardeInstant);
            }
        }

        public void SetUpgradeTime(string upgradeTime) {
            _upgradeTime.text = upgradeTime;
        }

        /// <summary>
        /// Written as a bare integer with no currency text, formatted by int.ToString in the
        /// current culture.
        /// </summary>
        public void SetInstantUpgradePrice(int price) {
            _instantUpgardePrice.text = price.ToString();
        }
    }
}
