/*
 * Drives the top part of the treatment screen: the queue size bar, the resource cost list, the
 * treat and instant treat blocks and the in-progress block. Mediate wires view clicks to this
 * class's events, and Unmediate detaches the same delegates. Callers push figures through the
 * setters and then call Validate, which picks the view state from the remaining time, the wounded
 * count and the used space. While a treatment runs, OnTick moves the progress bar on each timer
 * tick and calls Validate again once the time is up.
 */
using System;
using Common.Data;

using Injection;
using Locations.Components;
using Locations.Managers;
using Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class TreatTopContainerMediator
    {
        [Inject]
        IInjector _injector;

        [Inject]
        ITimer _timer;

        [Inject]
        TimeFormat _timeFormat;

        [Inject]
        LocalizationManager _localizationManager;

        [Inject]
        ISpriteManager _spriteManager;

        TreatTopContainerView _view;

        readonly OneListener<CreateUnitItemData> _onRemoveItem = new OneListener<CreateUnitItemData>();
        public event Action<CreateUnitItemData> REMOVE_ITEM
        {
            add { _onRemoveItem.Add(value); }
            remove { _onRemoveItem.Remove(value); }
        }

        /// <summary>
        /// CREATE_CLICK is raised by the view's TREAT_CLICK.
        /// </summary>
        readonly OneListener _onCerateClick = new OneListener();
        public event Action CREATE_CLICK
        {
            add { _onCerateClick.Add(value); }
            remove { _onCerateClick.Remove(value); }
        }

        readonly OneListener _onInstantCreateClick = new OneListener();
        public event Action INSTANT_CLICK
        {
            add { _onInstantCreateClick.Add(value); }
            remove { _onInstantCreateClick.Remove(value); }
        }

        readonly OneListener _onCancelClick = new OneListener();
        public event Action CANCEL_CLICK
        {
            add { _onCancelClick.Add(value); }
            remove { _onCancelClick.Remove(value); }
        }

        readonly OneListener _onAccelerateClick = new OneListener();
        public event Action ACCELERATE_CLICK
        {
            add { _onAccelerateClick.Add(value); }
            remove { _onAccelerateClick.Remove(value); }
        }

        readonly OneListener _onAddAllClick = new OneListener();
        public event Action ADD_ALL_CLICK
        {
            add { _onAddAllClick.Add(value); }
            remove { _onAddAllClick.Remove(value); }
        }

        readonly OneListener _onRemoveAllClick = new OneListener();
        public event Action REMOVE_ALL_CLICK
        {
            add { _onRemoveAllClick.Add(value); }
            remove { _onRemoveAllClick.Remove(value); }
        }

        /// <summary>
        /// Queue capacity and space in use, kept so Validate and the bar text can reuse them.
        /// </summary>
        int _maxSpace;
        int _currentHousingSpace;

        IRemainingTime _remainingTimeComponent;
        LocationWoundedUnitManager _locationWoundedUnitManager;

        int _woundedUnitCount;

        /// <summary>
        /// Must run before any setter, as they all write to _view. A resource icon is set here for
        /// each ResourceType id used.
        /// </summary>
        public void Mediate(TreatTopContainerView view)
        {
            _view = view;
            _view.Initialize(_localizationManager);

            _view.QueueSizeContainer.AddAllButton.onClick.AddListener(_onAddAllClick.Invoke);
            _view.QueueSizeContainer.RemoveAllButton.onClick.AddListener(_onRemoveAllClick.Invoke);

            _view.ResourceContainer.SetResourceIcon((int)Pirates.Types.ResourceType.FOOD, _spriteManager.GetSprite("icon_resource_food"));
            _view.ResourceContainer.SetResourceIcon((int)Pirates.Types.ResourceType.WOOD, _spriteManager.GetSprite("icon_resource_wood"));
            _view.ResourceContainer.SetResourceIcon((int)Pirates.Types.ResourceType.IRON, _spriteManager.GetSprite("icon_resource_iron"));
            _view.ResourceContainer.SetResourceIcon((int)Pirates.Types.ResourceType.GOLD, _spriteManager.GetSprite("icon_resource_gold"));
            _view.ResourceContainer.SetResourceIcon((int)Pirates.Types.ResourceType.STONE, _spriteManager.GetSprite("icon_resource_stone"));

            _view.TreatContainerView.TREAT_CLICK += _onCerateClick.Invoke;
            _view.TreatContainerView.INSTANT_TREAT_CLICK += _onInstantCreateClick.Invoke;
            _view.InProgressContainer.CANCEL_TREAT += _onCancelClick.Invoke;
            _view.InProgressContainer.BOOST_TREAT += _onAccelerateClick.Invoke;
        }

        /// <summary>
        /// Removes the same delegates added in Mediate and drops the view. The timer handler is
        /// detached by Clear, not here.
        /// </summary>
        public void Unmediate()
        {
            _view.QueueSizeContainer.AddAllButton.onClick.RemoveListener(_onAddAllClick.Invoke);
            _view.QueueSizeContainer.RemoveAllButton.onClick.RemoveListener(_onRemoveAllClick.Invoke);

            _view.TreatContainerView.TREAT_CLICK -= _onCerateClick.Invoke;
            _view.TreatContainerView.INSTANT_TREAT_CLICK -= _onInstantCreateClick.Invoke;
            _view.InProgressContainer.CANCEL_TREAT -= _onCancelClick.Invoke;
            _view.InProgressContainer.BOOST_TREAT -= _onAccelerateClick.Invoke;
            _view = null;
        }

        public void SetLOcationWoundedUnitManager(LocationWoundedUnitManager unitManager)
        {
            _locationWoundedUnitManager = unitManager;
        }

        public void SetRemainingTimeComponent(IRemainingTime remainingTimeComponent)
        {
            _remainingTimeComponent = remainingTimeComponent;
        }

        /// <summary>
        /// Passes the resource entry straight to the view; index and isValid are not checked here.
        /// </summary>
        public void AddResource(int id, int value, bool isValid, int index)
        {
            _view.ResourceContainer.AddResource(id, value, isValid, index);
        }

        public void UpdateResourceValidation(int id, bool isValid)
        {
            _view.ResourceContainer.UpdateResourceValidation(id, isValid);
        }

        public void ClearResources()
        {
            _view.ResourceContainer.ClearData();
        }

        /// <summary>
        /// Call this before SetCurrentHousingSpace, whose text reads _maxSpace.
        /// </summary>
        public void SetMaxCapacity(int maxSpace)
        {
            _maxSpace = maxSpace;
            _view.QueueSizeContainer.SetSliderMaxValue(_maxSpace);
        }

        public void SetWoundedUnitCount(int value)
        {
            _woundedUnitCount = value;
        }

        /// <summary>
        /// Updates the bar and its text. Example: 12 used with a maximum of 20 gives 12 and 20
        /// joined by " / ", each passed through PriceFormat.FormatWhite.
        /// </summary>
        public void SetCurrentHousingSpace(int currentQueue)
        {
            _currentHousingSpace = currentQueue;

            _view.QueueSizeContainer.SetSliderValue(_currentHousingSpace);
            _view.QueueSizeContainer.SetSliderText(
                PriceFormat.FormatWhite(_currentHousingSpace) + " / " + PriceFormat.FormatWhite(_maxSpace));
        }

        /// <summary>
        /// Formats the seconds with TimeFormat.BuildFormat before handing them to the view.
        /// </summary>
        public void SetCreateTime(float time)
        {
            _view.TreatContainerView.SetUpgradeTime(_timeFormat.BuildFormat(time, false, true, true, true, true));
        }

        public void SetInstantPrice(int price)
        {
            _view.TreatContainerView.SetInstantUpgradePrice(price);
        }

        /// <summary>
        /// Resets the bar from the stored figures, then picks a state in this order: a treatment
        /// still running, no wounded units, an empty queue, or a queue ready to send. A running
        /// treatment wins even when nothing is wounded.
        /// </summary>
        public void Validate()
        {
            _view.QueueSizeContainer.SetSliderMaxValue(_maxSpace);
            _view.QueueSizeContainer.SetSliderValue(_currentHousingSpace);

            // in progress state
            if (_remainingTimeComponent != null && _remainingTimeComponent.RemainingTime > 0f)
            {
                _view.SetTreatInProgressState();

                // The bar runs from minus the total time up to zero, and OnTick sets it to minus
                // the remaining time, so it fills as time passes. Example: 60 total and 45 left
                // gives a range of -60 to 0 and a value of -45, a quarter full.
                _view.InProgressContainer.SetMinProgressBarValue(-_remainingTimeComponent.TotalTime);
                _view.InProgressContainer.SetMaxProgressBarValue(0f);

                // TICK keeps one copy of a handler, so repeated calls leave OnTick attached only
                // once.
                _timer.TICK += OnTick;
            }
            else if (_woundedUnitCount <= 0)
            {
                // no wounded units
                _view.SetNoWoundedUnitState();
            }
            // only in case if there are wounded units
            else if (_currentHousingSpace == 0)
            {
                _view.SetQueueIsEmptyState();
            }
            else if (_currentHousingSpace > 0)
            {
                // all ok - create queue can be formed
                if (_remainingTimeComponent == null || _remainingTimeComponent != null && _remainingTimeComponent.RemainingTime <= 0f)
                {
                    _view.SetCreateTrainQueueState();
                }
            }
        }

        /// <summary>
        /// Updates the bar and text while time remains. When time runs out, it detaches itself and
        /// lets Validate move to the next state. The text is built from one second more than the
        /// remaining time, so 0.4 s left is formatted from 1.4 s.
        /// </summary>
        void OnTick()
        {
            if (_remainingTimeComponent != null && _remainingTimeComponent.RemainingTime > 0f)
            {
                _view.InProgressContainer.SetProgressBarValue(-_remainingTimeComponent.RemainingTime);
                _view.InProgressContainer.SetRemainingTimeText(
                    _timeFormat.BuildFormat(_remainingTimeComponent.RemainingTime + 1f, false, true, true, true, true));
            }
            else
            {
                _timer.TICK -= OnTick;
                Validate();
            }
        }

        /// <summary>
        /// Sets every label from localization keys. Run it after Mediate, since all text goes to
        /// _view.
        /// </summary>
        public void Localize()
        {
            _view.QueueSizeContainer.SetTitleText(_localizationManager.Get("unit_heal"));
            _view.QueueSizeContainer.SetAddAllButtonText(_localizationManager.Get("heal_all"));
            _view.QueueSizeContainer.SetRemoveAllButtonText(_localizationManager.Get(UIText.RemoveAll));

            _view.ResourceContainer.Localize();

            _view.TreatContainerView.SetTreatBlockText(_localizationManager.Get("heal_for_resources"));
            _view.TreatContainerView.SetTreatButtonText(_localizationManager.Get("heal"));
            _view.TreatContainerView.SetInstantTreatBlockText(_localizationManager.Get("heal_instant"));
            _view.TreatContainerView.SetInstantTreatButtonText(_localizationManager.Get(UIText.Instant));

            _view.InProgressContainer.SetTitleText(_localizationManager.Get("unit_heal_process"));
            _view.InProgressContainer.SetCancelButtonText(_localizationManager.Get(UIText.Cancel));
            _view.InProgressContainer.SetAccelerateButtonText(_localizationManager.Get("speed_up"));

            _view.SetWarningContainerText(_localizationManager.Get("no_units_to_heal"));
            _view.SetHintContainerText(_localizationManager.Get("unit_heal_empty"));
        }

        /// <summary>
        /// Detaches OnTick, the only timer handler this class attaches. OnTick reads _view, so it
        /// must not stay attached once the view is gone.
        /// </summary>
        public void Clear()
        {
            _timer.TICK -= OnTick;
        }
    }
}
