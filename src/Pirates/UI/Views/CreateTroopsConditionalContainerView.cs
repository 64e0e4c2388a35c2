/*
 * Unity view for the create-troops control block. It switches between three layouts: creation with
 * resources and a count slider, training in progress, and a list of unmet requirements. Initialize
 * must run first: it stores the localization manager, initializes each child container and
 * forwards their button and slider events to this view's own events. The caller then picks a
 * layout, fills resources, prices, times and causes through pass-through setters, and calls
 * Localize for the texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Types;

namespace Pirates.UI.Views
{
    public class CreateTroopsConditionalContainerView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private GameObject _titleContainer;
        [SerializeField]
        private InfoUpgradeResourceContainerView _resourceContainer;
        [SerializeField]
        private InfoUpgradeContainerView _upgradeContainer;
        [SerializeField]
        private InfoUpgradeInProgressContainerView _upgradeInProgressContainer;
        [SerializeField]
        private InfoUpgradeCauseContainerView _causeContainer;
        [SerializeField]
        private CreateTroopsCountPanelView _unitCountContainerView;
        /// <summary>
        /// This public field backs CurrentState; within this class it is set only by the three
        /// layout methods, so it reflects the last layout applied.
        /// </summary>
        public InfoUpgardeState _currentState;

        /// <summary>
        /// Stored by Initialize and read by Localize, so calling Localize before Initialize would
        /// throw.
        /// </summary>
        private LocalizationManager _localizationManager;

        /// <summary>
        /// Each public event below keeps its handlers in one of these listeners, and Initialize
        /// connects the child containers to the listeners' Invoke methods.
        /// </summary>
        private readonly OneListener _onCreateClick = new OneListener();
        private readonly OneListener _onInstantCreateClick = new OneListener();
        private readonly OneListener _onCancelCreateClick = new OneListener();
        private readonly OneListener _onCompleteCreateClick = new OneListener();
        private readonly OneListener<ValidationResult> _onCauseClick = new OneListener<ValidationResult>();
        private readonly OneListener _onAccelerateClick = new OneListener();
        private readonly OneListener<int> _onUnitCountChange = new OneListener<int>();

        public event Action CREATE_CLICK
        {
            add { _onCreateClick.Add(value); }
            remove { _onCreateClick.Remove(value); }
        }

        public event Action INSTANT_CREATE_CLICK
        {
            add { _onInstantCreateClick.Add(value); }
            remove { _onInstantCreateClick.Remove(value); }
        }

        public event Action CANCEL_CREATE_CLICK
        {
            add { _onCancelCreateClick.Add(value); }
            remove { _onCancelCreateClick.Remove(value); }
        }

        public event Action COMPLETE_CREATE_CLICK
        {
            add { _onCompleteCreateClick.Add(value); }
            remove { _onCompleteCreateClick.Remove(value); }
        }

        public event Action<ValidationResult> CAUSE_CLICK
        {
            add { _onCauseClick.Add(value); }
            remove { _onCauseClick.Remove(value); }
        }

        public event Action ACCELERATE_CLICK
        {
            add { _onAccelerateClick.Add(value); }
            remove { _onAccelerateClick.Remove(value); }
        }

        /// <summary>
        /// Carries the new count from the count panel's slider.
        /// </summary>
        public event Action<int> UNIT_COUNT_CHANGE
        {
            add { _onUnitCountChange.Add(value); }
            remove { _onUnitCountChange.Remove(value);}
        }

        internal CreateTroopsCountPanelView UnitCountContainerView
        { 
            get
            {
                return _unitCountContainerView;
            }
        }        

        /// <summary>
        /// Exposes the upgrade container's main button, which this view uses as the create button.
        /// </summary>
        internal Button UpgradeButton
        {
            get
            {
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

        /// <summary>
        /// Each call adds another subscription to the child events, so calling it twice would make
        /// every forwarded event fire twice.
        /// </summary>
        public void Initialize(LocalizationManager localizationManager)
        {
            _localizationManager = localizationManager;
            _resourceContainer.Initialize(localizationManager);
            _upgradeContainer.Initialize(localizationManager);
            _upgradeInProgressContainer.Initialize(localizationManager);     
            _causeContainer.Initialize(localizationManager);
            _unitCountContainerView.Initialize();
            // Child upgrade events are relabelled as creation events: upgrade becomes create,
            // instant upgrade becomes instant create, and boost becomes accelerate.
            _upgradeContainer.UPGRADE_CLICK += _onCreateClick.Invoke;
            _upgradeContainer.INSTANT_UPGRADE_CLICK += _onInstantCreateClick.Invoke;
            _upgradeInProgressContainer.CANCEL_UPGRADE += _onCancelCreateClick.Invoke;
            _upgradeInProgressContainer.COMPLETE_UPGRADE += _onCompleteCreateClick.Invoke;
            _upgradeInProgressContainer.BOOST_UPGRADE += _onAccelerateClick.Invoke;
            _causeContainer.CAUSE_CLICK += _onCauseClick.Invoke;
            _unitCountContainerView.SLIDER_CHANGE += _onUnitCountChange.Invoke;
        }

        public InfoUpgardeState CurrentState
        {
            get
            {
                return _currentState;
            }
        }

        /// <summary>
        /// Returns the cause container's Collection, keyed by the validation result each cause row
        /// was added for.
        /// </summary>
        public Dictionary<ValidationResult,InfoUpgradeCauseItemView> CausesCollection
        {
            get
            {
                return _causeContainer.Collection;
            }
        }

        /// <summary>
        /// Create layout: resources, create buttons, title and count slider are shown, while
        /// progress and causes are hidden.
        /// </summary>
        public void SetCreateSkin()
        {
            _currentState = InfoUpgardeState.UPGRADE;
            _resourceContainer.gameObject.SetActive(true);
            _upgradeContainer.gameObject.SetActive(true);
            _upgradeInProgressContainer.gameObject.SetActive(false);
            _causeContainer.gameObject.SetActive(false);
            _titleContainer.gameObject.SetActive(true);
            _unitCountContainerView.gameObject.SetActive(true);
        }

        /// <summary>
        /// In-progress layout: only the progress container is shown, so the title and the count
        /// slider stay hidden while training runs.
        /// </summary>
        public void SetCreateInProgressSkin()
        {
            _currentState = InfoUpgardeState.UPGRADE_IN_PROGRESS;
            _resourceContainer.gameObject.SetActive(false);
            _upgradeContainer.gameObject.SetActive(false);
            _upgradeInProgressContainer.gameObject.SetActive(true);
            _causeContainer.gameObject.SetActive(false);
            _titleContainer.gameObject.SetActive(false);
            _unitCountContainerView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Blocked layout: the causes and the title are shown, and every part used for creating is
        /// hidden.
        /// </summary>
        public void SetCantUpgradeSkin()
        {
            _currentState = InfoUpgardeState.CANT_UPGRADE;
            _resourceContainer.gameObject.SetActive(false);
            _upgradeContainer.gameObject.SetActive(false);
            _upgradeInProgressContainer.gameObject.SetActive(false);
            _causeContainer.gameObject.SetActive(true);
            _titleContainer.gameObject.SetActive(true);
            _unitCountContainerView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears resources and causes only; progress values and the count panel keep their state.
        /// </summary>
        public void ClearData()
        {
            _resourceContainer.ClearData();
            _causeContainer.ClearData();
        }   

        /// <summary>
        /// The first overload adds a single resource at an index, and the second adds a list of
        /// validation results.
        /// </summary>
        public void AddResources(int id, int count, bool available, int index)
        {
            _resourceContainer.AddResource(id,count,available,index);
        }

        public void AddResources(List<ValidationResult> resources)
        {
            _resourceContainer.AddResource(resources);
        }

        /// <summary>
        /// Updates the shown count and availability of a resource already added under this id.
        /// </summary>
        public void UpdateResourceValue(int resourceId, int count, bool available)
        {
            _resourceContainer.UpdateResourceValue(resourceId, count, available);
        }

        public void UpdateResourceValidation(int resourceId, bool isValid)
        {
            _resourceContainer.UpdateResourceValidation(resourceId,isValid);
        }

        public void SetUpgradeTime(string convertTime)
        {
            _upgradeContainer.SetUpgradeTime(convertTime);
        }

        public void SetPriceForInstantUpgrade(int crystalCount)
        {
            _upgradeContainer.SetInstantUpgradePrice(crystalCount);
        }

        public void SetTrainButtonActive(bool active)
        {
            _upgradeContainer.SetUpgradeButtonActive(active);
        }

        public void SetBoostButtonActive(bool active)
        {
            _upgradeInProgressContainer.SetBoostButtonActive(active);
        }

        /// <summary>
        /// Sets the progress bar range, and UpdateUpgradeSlider then moves the bar within that
        /// range.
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

        public void SetCreateUnitCount(int unitCount)
        {
            _upgradeInProgressContainer.SetCreateUnitCount(unitCount);
        }

        /// <summary>
        /// Adds one cause row per validation result, and RemoveCause removes it again by the same
        /// result.
        /// </summary>
        public void AddCause(AsyncSprite causeIcon, string message, string buttonText, ValidationResult validationResult)
        {
            _causeContainer.AddCause(causeIcon, message, buttonText, validationResult);
        }

        public void RemoveCause(ValidationResult validationResult)
        {
            _causeContainer.RemoveCause(validationResult);
        }

        /// <summary>
        /// The maximum bounds the count slider, and SetCurrentUnitCount moves the slider within it.
        /// </summary>
        public void SetMaxUnitCount(int count)
        {
            _unitCountContainerView.SetMaxCount(count);
        }

        public void SetCurrentUnitCount(int count)
        {
            _unitCountContainerView.SetCurrentCount(count);
        }

        /// <summary>
        /// Children that hold their own manager localize themselves, while the upgrade container is
        /// handed its texts through setters.
        /// </summary>
        public void Localize()
        {
            _resourceContainer.Localize();
            _title.text = _localizationManager.Get("unit_need_for_create");
            _upgradeContainer.SetUpgradeBlockText(_localizationManager.Get("create_for_resources"));
            _upgradeContainer.SetInstantUpgradeBlockText(_localizationManager.Get("create_instant"));
            _upgradeContainer.SetUpgradeButtonText(_localizationManager.Get(UIText.BubbleCreate));
            _upgradeContainer.SetInstantUpgradeButtonText(_localizationManager.Get(UIText.Instant));
            _upgradeInProgressContainer.Localize();
            _unitCountContainerView.SetMaxCountText(_localizationManager.Get("max"));
        }
    }
}
