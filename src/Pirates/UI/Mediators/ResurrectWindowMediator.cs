/*
 * Runs the resurrection window. It creates the header and progress-bar list mediators and keeps a
 * queue of chosen units by id and level. Selections arrive from list row changes, add-all,
 * remove-all or a preset array passed to Show, and each path updates _queue through ValidateQueue
 * and then sums housing space. Validate then pushes price, counts and capacity to both children.
 * Killed-unit data is loaded only when the current location is the player's own; Show subscribes
 * to its CHANGE and Hide unsubscribes. The instant button queues an action that spends crystals
 * and revives the queued units, with ClearAfterResurrect passed as its callback.
 */
using Common.Data;
using Injection;
using Locations;
using Locations.Managers;
using Locations.PathSearchers;
using Managers;
using Pirates.Extensions;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records.Initialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class ResurrectWindowMediator
    {
        [Inject] private IWindowsManager _windowsManager;
        [Inject] private LocationModel _locationModel;
        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private ItemManager _itemManager;
        [Inject] private IInjector _injector;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private TimeForActionsRecordMap _timeForActionsRecordMap;
        [Inject] private ActionManager _actionManager;
        [Inject] private ValidationManager _validationManager;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private BuffManager _buffManager;
        
        /// <summary>
        /// Kept from the last Show on the player's own location; Validate, Clear and add-all read
        /// it, so they need that Show first.
        /// </summary>
        private LocationKilledUnitManager _locationKilledUnitManager;

        /// <summary>
        /// Holds at most one entry per id and level, only with positive counts. Entries are copies,
        /// so a row's shared item changing in place does not change them.
        /// </summary>
        private readonly List<CreateUnitItemData> _queue = new List<CreateUnitItemData>();

        /// <summary>
        /// Total killed units from GetTotalUnitCount, refreshed on Show and on Clear.
        /// </summary>
        private int _maxTrainCapacity;
        private int _currentHousingSpace;

        private ResurrectTopContainerMediator _topContainer;
        private ResurrectPBContainerMediator _progressBarContainer;
        private float _timeForCreate;
        /// <summary>
        /// Integer crystal price used for spending and display; _instantViewPrice holds the
        /// unrounded sum it is derived from.
        /// </summary>
        private int _instantPrice;
        private float _instantViewPrice;
        /// <summary>
        /// Language of the last localization, so Show relocalizes only when it changes; it starts
        /// null, so the first Show localizes once a language is set.
        /// </summary>
        private string _currentLanguage;

        private ResurrectWindowView _view;

        public void Mediate(ResurrectWindowView value)
        {
            _view = value;

            _topContainer = new ResurrectTopContainerMediator();
            // Each child is injected before it mediates its view, since mediating reads injected
            // fields.
            _injector.Inject(_topContainer);
            _topContainer.Mediate(_view.TopContainer);

            _topContainer.REMOVE_ITEM += OnUnitRemoveFromQueue;
            _topContainer.INSTANT_CLICK += OnInstantClick;
            _topContainer.ADD_ALL_CLICK += OnAddAllClick;
            _topContainer.REMOVE_ALL_CLICK += OnRemoveAllClick;

            _progressBarContainer = new ResurrectPBContainerMediator();
            _progressBarContainer.HideRemoveButtonInPB(true);
            _injector.Inject(_progressBarContainer);
            _progressBarContainer.Mediate(_view.PBContainer);
            _progressBarContainer.UNIT_CHANGE += OnProgressBarChange;
        }

        public void Unmediate()
        {
            // Handlers are detached before the children unmediate, so no event reaches a child
            // whose view has been released.
            _topContainer.REMOVE_ITEM -= OnUnitRemoveFromQueue;
            _topContainer.INSTANT_CLICK -= OnInstantClick;
            _topContainer.ADD_ALL_CLICK -= OnAddAllClick;
            _topContainer.REMOVE_ALL_CLICK -= OnRemoveAllClick;
            _progressBarContainer.UNIT_CHANGE -= OnProgressBarChange;
            _topContainer.Unmediate();
            _progressBarContainer.Unmediate();
            _view = null;
        }

        public void Show(ItemLevelCount[] resurrectUnits = null)
        {
            _view.gameObject.SetActive(true);
            var location = _locationModel.Current;

            // For a location that is not the player's own, only the view is activated and
            // localization is checked; no killed-unit data is loaded.
            if (location.IsSelf)
            {
                _locationKilledUnitManager = location.Managers.Get<LocationKilledUnitManager>();
                _locationKilledUnitManager.CHANGE += OnKilledUnitManagerChange;
                _maxTrainCapacity = _locationKilledUnitManager.GetTotalUnitCount();
                _progressBarContainer.SetWoundedUnits(_locationKilledUnitManager.Collection);
                
                // Preset units are applied before Validate so the first display already includes
                // them.
                if(resurrectUnits != null)
                    SetDataFromTrainChain(resurrectUnits);

                Validate();
            }

            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
        }

        public void Hide()
        {
            _view.gameObject.SetActive(false);
            // The manager reference is kept after unsubscribing; Show on the player's own location
            // fetches it again.
            if (_locationKilledUnitManager != null)
            {
                _locationKilledUnitManager.CHANGE -= OnKilledUnitManagerChange;
            }
             
            _topContainer.Clear();
            _progressBarContainer.Clear();
            _queue.Clear();
            _currentHousingSpace = 0;
        }

        private void SetDataFromTrainChain(ItemLevelCount[] treatGroup)
        {
            // Every preset entry gets housing space 1, and the housing sum is recomputed after
            // each entry. The list rows then receive the whole array at once.
            foreach (var unit in treatGroup)
            {
                var item = new CreateUnitItemData(unit.id, unit.level, unit.count, 1);
                ValidateQueue(item);
                ValidateCurrentHousingSpace();
                _topContainer.ValidateUnit(item);
            }
            
            _progressBarContainer.SetTreatUnits(treatGroup);
        }

        private void OnInstantClick()
        {
            var units = new ItemLevelCount[_queue.Count];
            // An empty queue does nothing. Otherwise the queue is snapshotted into ItemLevelCount
            // entries, charged at _instantPrice from the last Validate.
            if(units.Length <= 0)
                return;
            for (int i = 0; i < units.Length; i++)
            {
                var unit = _queue[i];
                units[i] = new ItemLevelCount(unit.id, unit.level, unit.count);
            }
            
            // Spends crystals with a PathWindow pointing back to the resurrection tab of this
            // window with the same units, then revives them.
            _actionManager.AddAction(ClearAfterResurrect, null, 
                new ActionSpendResource((int)Pirates.Types.ResourceType.CRYSTAL, _instantPrice, new PathWindow(WindowId.TREAT_RESURRECTION,
                    new TreatResurrectionWindowData(units, TreatResurrestionTab.RESURRECTION))),
                new ActionResurrectUnits(units)
            );
            
        }

        private void ClearAfterResurrect()
        {
            Clear();
            // After resurrecting, the wounded list and capacity are reloaded, because the killed
            // units have changed.
            _progressBarContainer.SetWoundedUnits(_locationKilledUnitManager.Collection);
            Validate();
        }
        
        private void OnAddAllClick()
        {
            var unitCollection = _locationKilledUnitManager.Collection;
            // Puts every killed entry into the queue at its full count, overwriting any existing
            // count for that id and level. Housing and Validate run once after the loop.
            foreach (var item in unitCollection)
            {
                var siweldUnit = new CreateUnitItemData(item.id, item.level, item.count, 1);
                _topContainer.ValidateUnit(siweldUnit);
                _progressBarContainer.ValidateUnitFromQueue(item);
                ValidateQueue(siweldUnit);
            }
            
            ValidateCurrentHousingSpace();
            Validate();
        }

        private void OnRemoveAllClick()
        {
            // Empties the queue and both children, then pushes the zeroed totals.
            _queue.Clear();
            _topContainer.Clear();
            _progressBarContainer.ClearPBPositions();
            ValidateCurrentHousingSpace();
            Validate();
        }

        private void OnProgressBarChange(CreateUnitItemData item)
        {
            // The item is the row's shared instance; ValidateQueue copies it on first add rather
            // than storing it.
            ValidateQueue(item);
            ValidateCurrentHousingSpace();
            _topContainer.ValidateUnit(item);
            Validate();
        }

        private void OnUnitRemoveFromQueue(CreateUnitItemData item)
        {
            // The list rows are updated first, then the queue and totals.
            _progressBarContainer.ValidateUnitFromQueue(item);
            ValidateQueue(item);
            ValidateCurrentHousingSpace();
            Validate();
        }

        private void ValidateQueue(CreateUnitItemData item)
        {
            // Matching is by id and level. Say (5,2) is queued with count 3: an item with count 0
            // removes it, and count 4 overwrites it. A new id and level with count 0 is ignored.
            var findItem = _queue.FirstOrDefault(x => x.id == item.id && x.level == item.level);
            if (findItem != null)
            {
                if (item.count <= 0)
                {
                    _queue.Remove(findItem);
                }
                else
                    findItem.count = item.count;
            }
            else
            {
                if(item.count > 0)
                    _queue.Add(new CreateUnitItemData(item.id, item.level, item.count, item.housingSpace));
            }
        }

        private void ValidateCurrentHousingSpace()
        {
            // Sum of housingSpace times count, so 3 units of one kind and 2 of another, each with
            // space 1, give 5.
            int count = 0;
            foreach (var unit in _queue)
                count += (unit.housingSpace * unit.count);
            _currentHousingSpace = count;
        }

        private void Validate()
        {
            // The price is computed first so SetInstantPrice receives the current value. The
            // header gets the number of killed entries rather than units, and the scroll list is
            // hidden when nothing is killed.
            CalculateInstantPrice();

            _topContainer.SetKilledUnitCount(_locationKilledUnitManager.Collection.Count);
            _topContainer.SetMaxCapacity(_maxTrainCapacity);
            _topContainer.SetCurrentHousingSpace(_currentHousingSpace);
            _topContainer.SetInstantPrice(_instantPrice);

            _topContainer.Validate();

            _progressBarContainer.SetMaxTreatCapacity(_maxTrainCapacity);
            _progressBarContainer.SetCurrentTreatCapacity(_currentHousingSpace);
            _progressBarContainer.Validate(false);

            _view.ScrollRect.gameObject.SetActive(_locationKilledUnitManager.Collection.Count > 0);
        }

        private void CalculateInstantPrice()
        {
            _instantPrice = 0;
            _instantViewPrice = 0;
            foreach (var item in _queue)
            {
                var requirementRecord = _requirementRecordMap.Get(GameObjectType.Unit, GameActionType.Revive, item.id, item.level);
                if (requirementRecord != null)
                {
                    var requirementItemRecords = requirementRecord.Get(RequirementType.Item);
                    foreach (var requirementItemRecord in requirementItemRecords)
                    {
                        if(requirementItemRecord.id != (int)Pirates.Types.ResourceType.CRYSTAL)
                            continue;
                        
                        // Each crystal requirement passes through the revive cost buff and is
                        // multiplied by the queued count. The sum stays unrounded until after the
                        // loop.
                        var tmpValue = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Revive, BuffType.Cost).Calculate((float) requirementItemRecord.value);
                        _instantViewPrice += tmpValue * item.count;
                    }
                }
            }

            // Rounded once for the whole queue and floored at 1 when positive, so a total of 0.6
            // costs at least 1.
            _instantPrice = _instantViewPrice > 0? Math.Max(MathHelper.Round(_instantViewPrice), 1) : 0;
        }

        private void OnKilledUnitManagerChange()
        {
            // Any change in the killed units discards the whole current selection and reloads the
            // list.
            Clear();
            _progressBarContainer.SetWoundedUnits(_locationKilledUnitManager.Collection);

            Validate();
        }
        public void Localize()
        {
            _topContainer.Localize();
        }

        private void Clear()
        {
            _topContainer.Clear();
            _progressBarContainer.Clear();
            _queue.Clear();
            _currentHousingSpace = 0;
            // Capacity is re-read here because the killed totals may have changed since Show.
            _maxTrainCapacity = _locationKilledUnitManager.GetTotalUnitCount();
        }
    }
}
