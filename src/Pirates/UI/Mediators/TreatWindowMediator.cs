/*
 * Drives the heal tab. It keeps a queue of wounded units chosen for treatment, prices and times
 * that queue, and sends treat, instant, accelerate and cancel actions. Mediate builds two child
 * mediators, a top state container and a progress-bar list, and subscribes to their events. Show
 * binds to the current location's treatment logic and wounded-unit manager, fills the queue, and
 * listens to storage and fight changes, and Hide removes those subscriptions and empties the
 * queue. A queue change runs ValidateQueue and then ValidateCurrentHousingSpace, and then usually
 * Validate, which recomputes cost, crystal price and time and pushes them to both containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using UnityEngine;
using CommonData = Common.Data;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Locations.Logics;
using Net;

namespace Pirates.UI.Mediators
{
    public class TreatWindowMediator
    {
        [Inject]
        IWindowsManager _windowsManager;
        [Inject]
        LocationModel _locationModel;
        [Inject]
        RequirementRecordMap _requirementRecordMap;
        [Inject]
        ItemManager _itemManager;
        [Inject]
        IInjector _injector;
        [Inject]
        LocalizationManager _localizationManager;
        [Inject]
        ServerRequest _serverRequest;
        [Inject]
        global::Records.Initialization.TimeForActionsRecordMap _timeForActionsRecordMap;
        [Inject]
        global::Managers.ActionManager _actionManager;
        [Inject]
        ValidationManager _validationManager;
        [Inject]
        UnitRecordMap _unitRecordMap;
        [Inject]
        BuffManager _buffManager;
        [Inject]
        global::Managers.ActiveFightsManager _activeFightsManager;
        [Inject]
        INotificationManager _notificationManager;

        /// <summary>
        /// Set in Show only when the current location is the player's own. Hide checks for null
        /// before unsubscribing.
        /// </summary>
        LocationUnitTreatmentLogic _treatLogic;
        LocationWoundedUnitManager _locationWoundedUnitManager;

        /// <summary>
        /// Taken from the logic's MaxTreatSize and given to both containers alongside
        /// _currentHousingSpace.
        /// </summary>
        int _maxTrainCapacity;
        /// <summary>
        /// Sum of housingSpace × count over the queue. ValidateCurrentHousingSpace recomputes it
        /// from scratch, and it is reset to 0 whenever the queue is emptied.
        /// </summary>
        int _currentHousingSpace;

        /// <summary>
        /// Maps a resource id to the total buffed cost of the whole queue. CalculatePrice rebuilds
        /// it, the validation manager receives it on treat, and it is re-checked on every storage
        /// change.
        /// </summary>
        Dictionary<int, int> _resourcesForCrete = new Dictionary<int, int>();
        /// <summary>
        /// Holds at most one entry per id and level pair, because ValidateQueue updates an existing
        /// entry instead of adding another.
        /// </summary>
        List<CommonData.CreateUnitItemData> _queue = new List<CommonData.CreateUnitItemData>();

        TreatTopContainerMediator _stateContainer;
        TreatPBContainerMediator _progressBarContainer;

        /// <summary>
        /// Results of CalculateCreateTime and CalculateInstantPrice, read by Validate and
        /// OnInstantClick.
        /// </summary>
        float _timeForCreate;
        int _instantPrice;

        /// <summary>
        /// Language last passed to Localize. It starts null, so the first Show localizes unless
        /// Language is also null.
        /// </summary>
        string _currentLanguage;

        public TreatWindowMediator()
        {
        }

        TreatWindowView _view;
        public void Mediate(TreatWindowView value)
        {
            _view = value;

            // Each child is injected before its Mediate call, in the same order this mediator is
            // set up by its parent.
            _stateContainer = new TreatTopContainerMediator();
            _injector.Inject(_stateContainer);
            _stateContainer.Mediate(_view.TopContainer);

            _stateContainer.REMOVE_ITEM += OnUnitRemoveFromQueue;

            _stateContainer.CREATE_CLICK += OnTreatClick;
            _stateContainer.CANCEL_CLICK += OnCancelClick;
            _stateContainer.INSTANT_CLICK += OnInstantClick;
            _stateContainer.ACCELERATE_CLICK += OnAccelerateClick;
            _stateContainer.ADD_ALL_CLICK += OnAddAllClick;
            _stateContainer.REMOVE_ALL_CLICK += OnRemoveAllClick;

            _progressBarContainer = new TreatPBContainerMediator();
            _injector.Inject(_progressBarContainer);
            _progressBarContainer.Mediate(_view.PBContainer);

            _progressBarContainer.UNIT_CHANGE += OnProgressBarChange;
            _progressBarContainer.REMOVE_WOUNDED += OnRemoveWounded;
        }

        public void Unmediate()
        {
            // Removes exactly the handlers Mediate added, then releases both containers.
            _stateContainer.REMOVE_ITEM -= OnUnitRemoveFromQueue;

            _stateContainer.CREATE_CLICK -= OnTreatClick;
            _stateContainer.CANCEL_CLICK -= OnCancelClick;
            _stateContainer.INSTANT_CLICK -= OnInstantClick;
            _stateContainer.ACCELERATE_CLICK -= OnAccelerateClick;
            _stateContainer.ADD_ALL_CLICK -= OnAddAllClick;
            _stateContainer.REMOVE_ALL_CLICK -= OnRemoveAllClick;

            _progressBarContainer.UNIT_CHANGE -= OnProgressBarChange;
            _progressBarContainer.REMOVE_WOUNDED -= OnRemoveWounded;

            _stateContainer.Unmediate();
            _progressBarContainer.Unmediate();
        }

        /// <summary>
        /// A null treatUnits means no preselection; the queue is then filled from a running
        /// treatment if there is one. Treatment logic is only fetched for the player's own
        /// location, and the lines after that block use it only there too.
        /// </summary>
        public void Show(CommonData.ItemLevelCount[] treatUnits)
        {
            _view.gameObject.SetActive(true);

            Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                // Fetched again on every Show because the current location can change between
                // shows. The three subscriptions below are removed in Hide.
                _treatLogic = location.Logics.Get<LocationUnitTreatmentLogic>();
                _locationWoundedUnitManager = location.Get<LocationWoundedUnitManager>();

                _locationWoundedUnitManager.CHANGE += OnWoundedUnitManagerChange;

                _maxTrainCapacity = _treatLogic.MaxTreatSize;
                _stateContainer.SetRemainingTimeComponent(_treatLogic);
                _stateContainer.SetLOcationWoundedUnitManager(_locationWoundedUnitManager);

                _treatLogic.START_TRAIN += OnTreatLogicStart;
                _treatLogic.FINISH_TREAT += OnTreatLogicFinish;
                _treatLogic.CANCEL_TRAIN += OnTreatLOgicCancel;

                // Wounded units are handed to the progress bars sorted by id.
                List<CommonData.ItemLevelCount> woundedUnits = _locationWoundedUnitManager.Collection.OrderBy(x => x.id).ToList();
                _progressBarContainer.SetWoundedUnits(woundedUnits);
            }

            _progressBarContainer.Visible(true);
            // Preselected units take priority over a running treatment. A running one is loaded
            // only when the queue size differs from the logic's collection and time remains.
            // Example: after Hide empties the queue, a logic with two entries and time left
            // refills the queue with those two and hides the progress bars.
            if (treatUnits != null)
            {
                SetSelectedUnits(treatUnits);
            }
            else if (location.IsSelf && _queue.Count != _treatLogic.Collection.Length && _treatLogic.RemainingTime > 0)
            {
                SetTrainChain(_treatLogic.Collection);
                _progressBarContainer.Visible(false);
            }

            // Validate reads _treatLogic and the wounded-unit manager, so it runs only for the
            // player's own location.
            if (location.IsSelf)
            {
                Validate();
            }

            if(_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }

            _itemManager.UserStorage.CHANGE_ITEM += OnResourcesChange;
            // Called once directly to set both buttons for the current fight state, then
            // subscribed for later changes.
            OnActiveFightsChange();
            _activeFightsManager.CHANGED += OnActiveFightsChange;
        }

        public void Hide()
        {
            _view.gameObject.SetActive(false);
            if (_treatLogic != null)
            {
                _treatLogic.START_TRAIN -= OnTreatLogicStart;
                _treatLogic.FINISH_TREAT -= OnTreatLogicFinish;
                _treatLogic.CANCEL_TRAIN -= OnTreatLOgicCancel;
            }

            if (_locationWoundedUnitManager != null)
            {
                _locationWoundedUnitManager.CHANGE -= OnWoundedUnitManagerChange;
            }

            _stateContainer.Clear();
            _progressBarContainer.Clear();

            // Emptying the queue here means the next Show starts with no selection unless units
            // are passed in or a running treatment refills it.
            _queue.Clear();
            _currentHousingSpace = 0;
            _itemManager.UserStorage.CHANGE_ITEM -= OnResourcesChange;
            _activeFightsManager.CHANGED -= OnActiveFightsChange;
        }

        #region unit chain

        void SetSelectedUnits(CommonData.ItemLevelCount[] treatGroup)
        {
            SetTrainChain(treatGroup);
            _progressBarContainer.SetTreatUnits(treatGroup);
        }

        void SetTrainChain(CommonData.ItemLevelCount[] treatGroup)
        {
            foreach (CommonData.ItemLevelCount unit in treatGroup)
            {
                // Every unit enters with housingSpace 1, so the housing space of a queue built
                // here equals its total unit count.
                CommonData.CreateUnitItemData item = new CommonData.CreateUnitItemData(unit.id, unit.level, unit.count, 1);

                ValidateQueue(item);
                // Recomputed on each pass, and each pass sums the whole queue.
                ValidateCurrentHousingSpace();
            }
        }

        #endregion

        #region events

        void OnRemoveWounded(int id, int level)
        {
            // The removal window receives the wounded count for this id and level and calls
            // OnTroopsRemove with the chosen amount.
            _windowsManager.Open(WindowId.REMOVE_TROOPS, new RemoveTroopsWindowData(id, level, _locationWoundedUnitManager.GetUnitCountByIdLevel(id, level), OnTroopsRemove));
        }

        private void OnTroopsRemove(CommonData.ItemLevelCount removeUnit)
        {
            // The unit is removed from the progress bars, then from the local wounded list, then
            // on the server.
            _progressBarContainer.RemoveUnit(removeUnit);
            _locationWoundedUnitManager.RemoveWoundedUnit(removeUnit);

            _serverRequest.unitsRemoveWounded(new CommonData.ItemLevelCount[]{removeUnit});

            // The list is hidden once no wounded units remain, and only in that case is Validate
            // rerun.
            _view.ScrollRect.gameObject.SetActive(_locationWoundedUnitManager.Collection.Count > 0);

            if(_locationWoundedUnitManager.Collection.Count <= 0)
            {
                Validate();
            }
        }

        void OnCancelClick()
        {
            _windowsManager.Open(WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData("cancel_process_up", "cancel_process", OnCancelConfirm));
        }

        void OnCancelConfirm()
        {
            // The cancel action is queued only after the confirmation window calls back.
            _actionManager.AddAction(new ActionBase[] { new ActionCancelTreatUnit() });
        }

        void OnTreatClick()
        {
            // Treatment is refused while the base is under attack, in line with the buttons
            // disabled by OnActiveFightsChange.
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
                return;
            }

            if(_queue.Count <= 0)
            {
                return;
            }

            RequirementItemFilter filter = new RequirementItemFilter();
            filter.type = RequirementType.Resource;

            List<ValidationResult> _requirementResult;

			// The queue is copied into plain id, level and count triples for the action.
			CommonData.ItemLevelCount[] units = new CommonData.ItemLevelCount[_queue.Count];
			for (int i = 0; i < units.Length; ++i) 
            {
				CommonData.CreateUnitItemData item = _queue[i];
				units[i] = new CommonData.ItemLevelCount(item.id, item.level, item.count);
			}
			
			// The check uses the totals CalculatePrice last stored. The failing results and the
			// negated validity flag are passed to the action together with the units.
			bool isValid = _validationManager.ValidateCustomResourceCount(_resourcesForCrete, out _requirementResult, GameActionType.Recover, GameObjectType.Unit);
            _actionManager.AddAction(_requirementResult, new ActionTreatUnitData(units, false, !isValid));
        }

        void OnInstantClick()
        {
            if(_queue.Count <= 0)
            {
                return;
            }

            CommonData.ItemLevelCount[] units = new CommonData.ItemLevelCount[_queue.Count];
            for (int i = 0; i < units.Length; ++i)
            {
                CommonData.CreateUnitItemData item = _queue[i];
                units[i] = new CommonData.ItemLevelCount(item.id, item.level, item.count);
            }
			
			// Two actions are queued together. The first spends _instantPrice crystals and carries
			// a window path back to this window's heal tab with the same units. The second is the
			// treatment action for those units.
			_actionManager.AddAction(new ActionBase[] {
				new ActionSpendResource((int)ResourceType.CRYSTAL, _instantPrice, new PathWindow(WindowId.TREAT_RESURRECTION, new TreatResurrectionWindowData(units, TreatResurrestionTab.TREAT)), null),
				new ActionTreatUnits(units, true) });
        }

        void OnAccelerateClick()
        {
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
                return;
            }

            // Acceleration targets the treatment held by _treatLogic.
            _actionManager.AddAction(new AccelerationAction(0, GameObjectType.Unit, GameActionType.Recover, _treatLogic));
        }

        void OnAddAllClick()
        {
            // Each wounded unit is queued at its full wounded count. Housing space and Validate
            // are computed once, after the loop.
            List<CommonData.ItemLevelCount> woundedUnits = _locationWoundedUnitManager.Collection;

            if (woundedUnits.Count <= 0)
            {
                return;
            }

            foreach (CommonData.ItemLevelCount woundedUnit in woundedUnits)
            {
                CommonData.CreateUnitItemData item = new CommonData.CreateUnitItemData(woundedUnit.id, woundedUnit.level, woundedUnit.count, 1);
                _progressBarContainer.ValidateUnitFromQueue(woundedUnit);
                ValidateQueue(item);
            }

            ValidateCurrentHousingSpace();
            Validate();
        }

        public void OnRemoveAllClick()
        {
            // Empties the queue and both containers' selections. The recomputation that follows
            // sets housing space, cost, crystal price and time to 0.
            _queue.Clear();
            _stateContainer.Clear();
            _progressBarContainer.ClearPBPositions();
            ValidateCurrentHousingSpace();
            Validate();
        }

        #endregion

        #region logic events

        void OnTreatLogicStart()
        {
            // Uses the same refill rule as Show: the queue is loaded from the logic only when its
            // size differs and time remains. Here the progress bars are also updated.
            if (_queue.Count != _treatLogic.Collection.Length && _treatLogic.RemainingTime > 0)
            {
                SetSelectedUnits(_treatLogic.Collection);
            }

            // The progress bars are hidden whenever a treatment starts, whether or not the queue
            // was refilled.
            _progressBarContainer.Visible(false);

            Validate();
        }

        void OnTreatLogicFinish()
        {
            // A finished treatment clears the selection and rebuilds the progress bars from the
            // current wounded list.
            _stateContainer.Clear();
            _progressBarContainer.Clear();

            _queue.Clear();
            _currentHousingSpace = 0;

            _progressBarContainer.SetWoundedUnits(_locationWoundedUnitManager.Collection);
            _progressBarContainer.Visible(true);

            Validate();
        }

        private void OnTreatLOgicCancel()
        {
            // After a cancel the queue is kept. The progress bars are rebuilt from the wounded
            // list, and each queued item is reapplied so the previous selection shows again.
            _progressBarContainer.Clear();
            _progressBarContainer.SetWoundedUnits(_locationWoundedUnitManager.Collection);

            foreach(CommonData.CreateUnitItemData item in _queue)
            {
                _progressBarContainer.ValidateUnitFromQueue(item);
            }

            _progressBarContainer.Visible(true);
            Validate();
        }

        void OnProgressBarChange(CommonData.CreateUnitItemData item)
        {
            // The item carries the unit's new total count, which ValidateQueue stores as is. A
            // count of 0 drops the entry.
            ValidateQueue(item);
            ValidateCurrentHousingSpace();

            Validate();
        }

        void OnUnitRemoveFromQueue(CommonData.CreateUnitItemData item)
        {
            // The matching progress bar is updated before the queue, so both views agree on
            // counts.
            _progressBarContainer.ValidateUnitFromQueue(item);
            ValidateQueue(item);
            ValidateCurrentHousingSpace();
            Validate();
        }

        #endregion

        private void ValidateQueue(CommonData.CreateUnitItemData item)
        {
            // Entries match on both id and level. Example: with (id 5, level 2, count 3) queued,
            // an item with count 4 sets the count to 4 rather than adding to it, and count 0
            // removes the entry. A new pair with count 0 is ignored.
            CommonData.CreateUnitItemData queueItem = _queue.FirstOrDefault((x) => { return x.id == item.id && x.level == item.level; });

            if (queueItem != null)
            {
                if (item.count == 0)
                {
                    _queue.Remove(queueItem);
                }
                else
                {
                    queueItem.count = item.count;
                }
            }
            else if (item.count > 0)
            {
                // A new object is stored, so later edits to the caller's item leave the queue
                // unchanged.
                _queue.Add(new CommonData.CreateUnitItemData(item.id, item.level, item.count, item.housingSpace));
            }
        }

        private void ValidateCurrentHousingSpace()
        {
            // Example: entries of housingSpace 1 × count 3 and housingSpace 2 × count 4 give 3 + 8
            // = 11.
            int housingSpace = 0;
            foreach (CommonData.CreateUnitItemData unit in _queue)
            {
                housingSpace += unit.housingSpace * unit.count;
            }
            _currentHousingSpace = housingSpace;
        }

        void OnActiveFightsChange()
        {
            bool treatActive = !_activeFightsManager.BaseUnderAttack;

            _view.TopContainer.TreatContainerView.SetTreatButtonActive(treatActive);
            _view.TopContainer.InProgressContainer.SetBoostButtonActive(treatActive);
        }

        void Validate()
        {
            // These three calls refresh _resourcesForCrete, _instantPrice and _timeForCreate,
            // which the setters below read, so they must run first.
            CalculatePrice();
            CalculateInstantPrice();
            CalculateCreateTime();

            _stateContainer.SetWoundedUnitCount(_locationWoundedUnitManager.Collection.Count);
            _stateContainer.SetMaxCapacity(_maxTrainCapacity);
            _stateContainer.SetCurrentHousingSpace(_currentHousingSpace);
            _stateContainer.SetCreateTime(_timeForCreate);
            _stateContainer.SetInstantPrice(_instantPrice);

            _progressBarContainer.SetMaxTreatCapacity(_maxTrainCapacity);
            _progressBarContainer.SetCurrentTreatCapacity(_currentHousingSpace);

			_stateContainer.Validate();
            // The progress bars are told whether a treatment is running. The list is shown only
            // when wounded units exist and no treatment is running.
            _progressBarContainer.Validate(_treatLogic.RemainingTime > 0);

			_view.ScrollRect.gameObject.SetActive(_locationWoundedUnitManager.Collection.Count > 0 && _treatLogic.RemainingTime <= 0);
		}

        void CalculatePrice()
        {
            _resourcesForCrete.Clear();

            foreach (CommonData.CreateUnitItemData item in _queue)
            {
                // The cost buff is looked up under Recover, as the requirement records are.
                BuffValue buffValue = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Recover, BuffType.Cost);
                // A unit with no Recover requirement record adds nothing to the cost.
                RequirementActorRecord unitCraftRecord = _requirementRecordMap.Get(GameObjectType.Unit, GameActionType.Recover, item.id, item.level);

                if (unitCraftRecord == null)
                {
                    continue;
                }

                IEnumerable<RequirementItemRecord> requirements = unitCraftRecord.Get(RequirementType.Resource);
                foreach (RequirementItemRecord requirement in requirements)
                {
                    // Example: a requirement of 10 for resource 7 with count 3 gives 30 before the
                    // cost buff. Totals for the same resource id from different queue entries are
                    // summed.
                    int value = requirement.value * item.count;
                    int buffCostValue = buffValue.CalculateToInt(value);

                    if (!_resourcesForCrete.ContainsKey(requirement.id))
                    {
                        _resourcesForCrete.Add(requirement.id, buffCostValue);
                    }
                    else
                    {
                        _resourcesForCrete[requirement.id] += buffCostValue;
                    }
                }
            }

            // The resource rows are rebuilt from the new totals on every call.
            AddResources();
        }

        void CalculateCreateTime()
        {
            _timeForCreate = 0;

            // An empty queue leaves the time at 0 and skips the buff lookups.
            if (_queue == null ||
                _queue.Count == 0)
            {
                return;
            }

            foreach (CommonData.CreateUnitItemData item in _queue)
            {
                global::Records.Initialization.TimeForActionRecord timeForActionRecord = _timeForActionsRecordMap.GetTimeForAction(item.id, item.level,
                                                                                                                             GameObjectType.Unit, GameActionType.Recover);
                if (timeForActionRecord != null)
                {
                    // Example: 20 per unit × count 3 adds 60. A missing record is logged and adds
                    // nothing.
                    _timeForCreate += timeForActionRecord.time * item.count;
                }
                else
                {
                    Common.Utilities.Logger.LogError("time for action record  unitId:" + item.id + " count:" + item.count + " is null!!");
                }
            }

            BuffValue speedBuffValue = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Recover, BuffType.Speed, true);
            BuffValue timeBuffValue = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Recover, BuffType.Time, true);

            // The speed buff is applied first, and the time buff is applied to its result.
            _timeForCreate = speedBuffValue.CalculateTime(_timeForCreate);
            _timeForCreate = timeBuffValue.Calculate(_timeForCreate);
        }

        void CalculateInstantPrice()
        {
			
            _instantPrice = 0;

            foreach (CommonData.CreateUnitItemData item in _queue)
            {
                // Only Item requirements whose id is the crystal resource count toward the price.
                // Example: 5 crystals per unit × count 4 adds 20.
                IEnumerable<RequirementItemRecord> requirements = _requirementRecordMap.Get(GameObjectType.Unit, GameActionType.Recover, item.id, item.level, true).Get(RequirementType.Item);
                foreach (RequirementItemRecord requirement in requirements)
                {
                    if (requirement.id == (int)ResourceType.CRYSTAL)
                    {
                        _instantPrice += requirement.value * item.count;
                    }
                }
            }
        }

        void AddResources()
        {
            _stateContainer.ClearResources();

            // The running index gives each resource its row position, in the order the dictionary
            // enumerates.
            int index = 0;
            foreach (KeyValuePair<int, int> kvp in _resourcesForCrete)
            {
                _stateContainer.AddResource(kvp.Key, kvp.Value, ValidResource(kvp.Key, kvp.Value), index);
                index++;
            }
        }

        void OnResourcesChange(int id, int count)
        {
            // The changed id and count are not used. Every needed resource is re-checked, so any
            // storage change refreshes all rows.
            foreach (KeyValuePair<int, int> kvp in _resourcesForCrete)
            {
                _stateContainer.UpdateResourceValidation(kvp.Key, ValidResource(kvp.Key, kvp.Value));
            }
        }

        private bool ValidResource(int id, int count)
        {
            // A resource passes when storage holds at least the needed amount, so an equal amount
            // passes.
            return _itemManager.UserStorage.GetItemValue(id, 1) >= count;
        }

        void OnWoundedUnitManagerChange() {}

        public void Localize()
        {
            _stateContainer.Localize();
        }
    }
}
