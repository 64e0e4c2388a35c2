/*
 * Runs one tab of the building shop. It builds an item mediator for each building id and relays
 * each item's events through the tab's own events. It also keeps a count of the buildings already
 * built for the ids on this tab. SetBaseData sorts the entries by id and calls AddShopItem for
 * each one; each item is injected, bound to a new view from View and stored under its id. OnShow
 * runs UpdateTab, which recomputes the built count and then refreshes every item, and OnHide
 * disposes the items. The mode and localization settings must be applied before items are added,
 * because AddShopItem reads them only when it creates an item.
 */
using Common.Data;
using Injection;
using Locations;
using Locations.Battle;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI;
using Pirates.Utilities;
using Pirates.Views;
using Records.Initialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tasks;
using UnityEngine;
using Utilities;

namespace Pirates.BuildingsShop
{
    public abstract class BuildingShopTabBaseMediator
    {
        [Inject] protected RequirementRecordMap RequirementRecordMap;
        [Inject] BuildingRecordMap _buildingRecordMap;
        [Inject] ISpriteManager _spriteManager;
        [Inject] TimeFormat _timeFormat;
        [Inject] LocationModel _locationModel;
        [Inject] LocalizationManager _localizationManager;
        [Inject] ValidationManager _validationManager;
        [Inject] global::Managers.ActionManager _actionManager;
        [Inject] TimeForActionsRecordMap _timeForActionRecordMap;
        [Inject] IInject _injector;
        [Inject] ITaskScheduler _scheduler;

        /// <summary>
        /// Keyed by building id. AddShopItem uses Dictionary.Add, so adding an id that is already
        /// present throws; Initialize clears the map so ids can be added again.
        /// </summary>
        private Dictionary<int, BuildingShopItemMediator> _collection = new Dictionary<int, BuildingShopItemMediator>();
        /// <summary>
        /// Holds whatever dictionary the setter was given, and each new item receives this same
        /// reference, so items created before a later SetResourseLocalizationMap keep the old map.
        /// </summary>
        private Dictionary<int, string> _resourceLocalizationMap = new Dictionary<int, string>();
        /// <summary>
        /// The pending focus task; FocusOnItem aborts it before scheduling another, so at most one
        /// is in flight.
        /// </summary>
        private ITask _coroutineTask;

        /// <summary>
        /// Set from outside through SetMaxBuildingCountOnTab; the tab never computes it itself.
        /// </summary>
        private int _totalBuildingCountOnTab;
        /// <summary>
        /// Sum of built counts for every id on this tab, rebuilt by
        /// CalculateCurrentBuildingCountOnTab on each UpdateTab.
        /// </summary>
        private int _currentBuildingCountOnTab;
        /// <summary>
        /// When true, AddShopItem switches each new item into max-count mode, where its limit check
        /// uses the tab-wide count instead of its own building count.
        /// </summary>
        private bool _needBottomContainer;

        /// <summary>
        /// Backing listeners for the public events below; the event accessors only forward add and
        /// remove to them.
        /// </summary>
        private readonly OneListener<int, List<ValidationResult>> _onBuildingBuild = new OneListener<int, List<ValidationResult>>();
        private readonly OneListener<LocationBuilding> _onNeedUpgradeBuilding = new OneListener<LocationBuilding>();
        private readonly OneListener<int> _onNeedFocusOnItem = new OneListener<int>();
        private readonly OneListener<BuildingRecord> _onInfoClick = new OneListener<BuildingRecord>();

        public event Action<int, List<ValidationResult>> BUILDING_BUILD
        {
            add { _onBuildingBuild.Add(value); }
            remove { _onBuildingBuild.Remove(value); }
        }

        public event Action<LocationBuilding> NEED_UPGRADE_BUILDING
        {
            add { _onNeedUpgradeBuilding.Add(value); }
            remove { _onNeedUpgradeBuilding.Remove(value); }
        }

        public event Action<int> NEED_FOCUS_ON_ITEM
        {
            add { _onNeedFocusOnItem.Add(value); }
            remove { _onNeedFocusOnItem.Remove(value); }
        }

        public event Action<BuildingRecord> INFO_CLICK
        {
            add { _onInfoClick.Add(value); }
            remove { _onInfoClick.Remove(value); }
        }

        public IWindowsManager WindowsManager { get; set; }
        public BuildingShopTabBaseView View { get; set; }
        public string Index { get; private set; }
        public bool Active { get; private set; }

        public abstract void Mediate(BuildingShopTabBaseView view);

        public virtual void UnMediate()
        {
            View = null;
        }

        /// <summary>
        /// Only resets the id map; item views already created in View are not removed here.
        /// </summary>
        public virtual void Initialize(string index)
        {
            Index = index;
            _collection.Clear();
        }

        public void SetMaxBuildingCountMode()
        {
            _needBottomContainer = true;
        }

        /// <summary>
        /// Only items already in the collection receive the value. AddShopItem does not pass it on,
        /// so items added afterwards keep their default of zero.
        /// </summary>
        public void SetMaxBuildingCountOnTab(int count)
        {
            _totalBuildingCountOnTab = count;

            foreach (KeyValuePair<int, BuildingShopItemMediator> pair in _collection)
                pair.Value.SetMaxBuildingCountOnTab(_totalBuildingCountOnTab);
        }

        public void SetResourseLocalizationMap(Dictionary<int, string> map)
        {
            _resourceLocalizationMap = map;
        }
        
        /// <summary>
        /// View must be assigned before this runs. UpdateTab makes the counts and validation
        /// current each time the tab is shown.
        /// </summary>
        public virtual void OnShow()
        {
            Active = true;
            View.gameObject.SetActive(Active);
            UpdateTab();
        }

        /// <summary>
        /// Dispose unhooks the items from storage and fight events, but they stay in _collection,
        /// so a later OnShow refreshes and re-subscribes the same items.
        /// </summary>
        public virtual void OnHide()
        {
            Active = false;
            View.gameObject.SetActive(Active);
            Dispose();
        }

        public virtual void SetBaseData(ShopWindowRecord data)
        {
            // With null data or a null items list the tab gets no entries.
            if (data == null || data.items == null)
                return;

            // Sorting fixes the order in which item views are created and stacked, e.g. ids 30,
            // 10, 20 appear as 10, 20, 30.
            IOrderedEnumerable<IdLevel> sorted = data.items.OrderBy(x => x.id);

            foreach (IdLevel itemData in sorted)
                AddShopItem(itemData.id);
        }

        public virtual void AddShopItem(int id)
        {
            BuildingRecord record = _buildingRecordMap.GetBuildingRecord(id);

            // An unknown id is logged and skipped, so it gets neither a view nor a map entry.
            if (record == null)
            {
                Common.Utilities.Logger.LogException(new Exception("Building record: " + id + " is null"));
                return;
            }
            
            BuildingShopItemMediator mediator = new BuildingShopItemMediator();
            _injector.Inject(mediator);

            mediator.SetResourceLocalizationMap(_resourceLocalizationMap);
            // Every item event is re-raised through the tab's matching listener, so subscribers
            // attach once to the tab rather than to each item.
            mediator.BUILD_BUILDING += _onBuildingBuild.Invoke;
            mediator.NEED_FOCUS_ON_ITEM += x => _onNeedFocusOnItem.Invoke(x);
            mediator.NEED_UPGRADE_BUILDING += x => _onNeedUpgradeBuilding.Invoke(x);
            mediator.INFO_CLICK += x => _onInfoClick.Invoke(x);
            // The record must be set before Mediate, which reads its building type to decide
            // whether to register the cannon build button.
            mediator.BuildingRecord = record;
            mediator.Mediate(View.AddShopItemView());            

            // This only sets a flag in the item, and the flag is read later when UpdateBuilding
            // validates it.
            if (_needBottomContainer)
                mediator.SetMaxBuildingCountMode();

            // Fills the name, icon and level-1 resource costs; it also sets the item's Id, which
            // CalculateCurrentBuildingCountOnTab relies on.
            mediator.SetBaseData(record);
            _collection.Add(id, mediator);
        }

        public void FocusOnItem(int id)
        {
            if (_coroutineTask != null)
            {
                _coroutineTask.Abort();
                _coroutineTask = null;
            }

            // Runs on the main thread, because the coroutine touches Unity transforms.
            _coroutineTask = _scheduler.Execute(WaitNextFrame(id), TaskThreadExecute.Main);
        }

        /// <summary>
        /// Waits one tick before reading item positions, then scrolls. It clears _coroutineTask
        /// itself so the next FocusOnItem starts fresh.
        /// </summary>
        private IEnumerator WaitNextFrame(int id)
        {
            yield return new TaskNextTick();

            BuildingShopItemMediator mediator = _collection.GetValue(id);
            View.FocusOnItemView(mediator.View);

            _coroutineTask.Abort();
            _coroutineTask = null;    
        }

        public int GetTotalBuildingCountOnTab()
        {
            return _totalBuildingCountOnTab;
        }

        public int GetCurrentBuildingCountOnTab()
        {
            return _currentBuildingCountOnTab;
        }

        /// <summary>
        /// Counts buildings only in the player's own location; anywhere else the total stays zero.
        /// Example: ids A and B with 2 and 3 built give 5.
        /// </summary>
        private void CalculateCurrentBuildingCountOnTab()
        {
            _currentBuildingCountOnTab = 0;

            if (_locationModel.Current.IsSelf)
            {
                LocationBuildingManager manager = _locationModel.Current.Managers.Get<LocationBuildingManager>();

                foreach (BuildingShopItemMediator mediator in _collection.Values)
                    _currentBuildingCountOnTab += manager.GetCountByBuildingId(mediator.Id);
            }
        }

        public bool NeedBottomContainer
        {
            get { return _needBottomContainer; }
        }

        public void UpdateTab()
        {
            // The count must be computed before the loop, because each item's limit check in
            // max-count mode reads the value pushed here.
            CalculateCurrentBuildingCountOnTab();

            foreach (BuildingShopItemMediator mediator in _collection.Values)
            {
                mediator.SetCurrentBuildingsCountOnTab(_currentBuildingCountOnTab);
                mediator.UpdateBuilding();
            }
        }

        /// <summary>
        /// Only stores the level in each item; it takes effect on the next UpdateTab.
        /// </summary>
        public void SetTownHallLevel(int townHallLevel)
        {
            foreach (BuildingShopItemMediator mediator in _collection.Values)
                mediator.SetTownHallLevel(townHallLevel);
        }

        /// <summary>
        /// Unsubscribes every item but leaves the collection and the views in place.
        /// </summary>
        public void Dispose()
        {
            foreach(BuildingShopItemMediator mediator in _collection.Values)
            {
                mediator.Dispose();
            }
        }
    }
}
