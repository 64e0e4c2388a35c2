/*
 * Keeps a GarrisonComponent for each non-wall building in the location and mirrors garrison
 * changes into the unit pool and the server. Parse stores the server summaries; once the location
 * is loaded, UpdateGarrisons clears every garrison and refills each one from the summaries grouped
 * by building id. Component events drive the side effects: adding takes units from the pool,
 * removing or dismissing returns them, and each change sends a move, swap or dismiss request.
 * CHANGE fires after adds, removals, dismissals and refreshes; PARCE fires only after a full
 * refresh.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Components;
using Locations.Logics.Train;
using Locations.Managers;
using Net;
using Net.Summary;
using Pirates.Records.Initialization;
using Pirates.Types;
using UnityEngine;
using Log = MVC.Log;
using Random = UnityEngine.Random;

namespace Locations.Logics
{
    public class LocationGarrisonLogic : LocationLogic
    {
        [Inject]
        private LocationUnitPool _unitPool;
        
        [Inject]
        private LocationBuildingManager _buildingManager;
        
        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private Records.Initialization.DesignationsRecordMap _designationsRecordMap;
        /// <summary>
        /// Last summaries from Parse, kept so a refresh can run after the location loads.
        /// </summary>
        private UnitGarrisonSummary[] _data;
        
        private readonly Dictionary<int, GarrisonComponent> _garrisonCollection = new Dictionary<int, GarrisonComponent>();
        private readonly OneListener<Common.Data.ItemLevelCount> _onAddToGarrison = new OneListener<Common.Data.ItemLevelCount>();
        private readonly OneListener<Common.Data.ItemLevelCount> _onRemoveFromGarrison = new OneListener<Common.Data.ItemLevelCount>();
        private readonly OneListener _onChange = new OneListener();
        private readonly OneListener _onParce = new OneListener();
        /// <summary>
        /// Summaries grouped by building id, rebuilt from scratch on each refresh.
        /// </summary>
        private Dictionary<int, List<UnitGarrisonSummary>> _sortedUnit;
        private int _maxSlotCount = 0;
        public event System.Action<Common.Data.ItemLevelCount> ADD_TO_GARRISON
        {
            add { _onAddToGarrison.Add(value); }
            remove { _onAddToGarrison.Remove(value); }
        }

        public event System.Action<Common.Data.ItemLevelCount> REMOVE_FROM_GARRISON
        {
            add { _onRemoveFromGarrison.Add(value); }
            remove { _onRemoveFromGarrison.Remove(value); }
        }

        public event System.Action CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        public event System.Action PARCE
        {
            add { _onParce.Add(value); }
            remove { _onParce.Remove(value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            _buildingManager.ADD += OnBuildingAdd;
            _buildingManager.REMOVE += OnBuildingRemove;
            
            // int.Parse throws if the designation value is not a plain integer.
            _maxSlotCount = int.Parse(_designationsRecordMap.GetDesignationById("max_garrison_slot_count").value);
        }

        public int MaxSlotCount
        {
            get => _maxSlotCount;
        }
        
        public void Parse(UnitGarrisonSummary[] units)
        {
            _data = units;
            // Before the location is loaded, the refresh waits for its Loaded event; the handler
            // unsubscribes itself so it runs once.
            if(Location.Initialized)
            {
                UpdateGarrisons();
            }
            else
            {
                Location.Loaded += OnLocationLoaded;
            }
        }

        private void OnLocationLoaded(Location obj)
        {
            Location.Loaded -= OnLocationLoaded;
            UpdateGarrisons();
        }

        private void UpdateGarrisons()
        {
            // Nothing to apply until Parse has been called.
            if (_data == null)
            {
                return;
            }

            _sortedUnit = new Dictionary<int, List<UnitGarrisonSummary>>();
                
            // Clearing first leaves a building with no summaries with an empty garrison instead of
            // stale slots; Clear raises no events, so the pool and server are untouched.
            foreach(var garrison in _garrisonCollection)
            {
                garrison.Value.Clear();
            }
            
            foreach (var unit in _data)
            {
                // Groups by building id in input order; summaries for buildings 5, 7, 5 give
                // building 5 two entries and building 7 one.
                if (!_sortedUnit.ContainsKey(unit.buildingId))
                {
                        
                        var newList = new List<UnitGarrisonSummary>();
                        newList.Add(unit);
                        _sortedUnit.Add(unit.buildingId, newList);
                }
                else
                {
                    _sortedUnit[unit.buildingId].Add(unit);
                }
            }

            foreach (var line in _sortedUnit)
            {
                GarrisonComponent comp;

                // Summaries for buildings without a garrison component are dropped.
                if (_garrisonCollection.TryGetValue(line.Key, out comp))
                {
                    comp.Parce(line.Value);
                }
            }
            
            _onChange.Invoke();
            _onParce.Invoke();
        }

        public int TotalGarrisonSlots
        {
            get
            {
                // Sums slot counts over all garrisons: 3 slots in one building and 1 in another
                // give 4.
                int count = 0;
                foreach (var data in _garrisonCollection.Values)
                {
                    count += data.SlotsCount;
                }
                
                return count;
            }
        }
        
        private void OnBuildingAdd(LocationBuilding building)
        {
            // Every building except walls gets a garrison; Dictionary.Add throws if the same
            // object id is added twice without a removal in between.
            if (building.Type != BuildingType.Wall)
            {
                var component = new GarrisonComponent(building.ObjectId);
                _garrisonCollection.Add(building.ObjectId, component);
                component.ADD_UNIT += OnUnitAddToGarrison;
                component.REMOVE_UNIT += OnUnitRemoveFromGarrison;
                component.SLOT_CHANGE_UNIT_TYPE += OnSlotChangeUnitType;
                component.DISMISS += OnDismiss;
                
            }

   
        }

        public void DestroyUnits(int objectId, int slotId, int id, int level, int count)
        {
            // Unknown buildings are ignored; the component subtracts the count silently, so
            // neither the pool nor the server is told here.
            if (_garrisonCollection.TryGetValue(objectId, out var component))
            {
                component.DestroyUnits(slotId, id, level, count);
            }
        }

        private void OnBuildingRemove(LocationBuilding building)
        {
            _garrisonCollection.Remove(building.ObjectId);
        }

        private void OnUnitAddToGarrison(int objectId, int slot, GarrisonItemLevelCount item)
        {
            // The pool gives up the units and the move is sent with (0, 0) as the source, paired
            // with the pool update; the payload is converted to ItemLevelCount for listeners.
            _unitPool.RemoveUnit(item.id, item.level, item.count);
            _serverRequest.unitsMove(new BuildingIdSlot(0, 0), new BuildingIdSlot(objectId, slot), item);
            _onAddToGarrison?.Invoke(new Common.Data.ItemLevelCount(item.id, item.level, item.count));
            _onChange.Invoke();
        }
        
        private void OnUnitRemoveFromGarrison(int objetcId, int slot, GarrisonItemLevelCount item)
        {
            // Mirror of the add: units return to the pool and the move runs from the building slot
            // to (0, 0). Whole-slot dismissals also arrive here.
            _unitPool.AddUnit(item.id, item.level, item.count);
            _serverRequest.unitsMove(new BuildingIdSlot(objetcId, slot), new BuildingIdSlot(0, 0),  item);
            _onRemoveFromGarrison?.Invoke(new Common.Data.ItemLevelCount(item.id, item.level, item.count));
            _onChange.Invoke();
        }
        
        private void OnSlotChangeUnitType(int objectId, int slot, GarrisonItemLevelCount oldUnits, GarrisonItemLevelCount newUnits)
        {
            // The old contents go back to the pool and the replacement is taken from it; no CHANGE
            // is raised for a swap.
            _unitPool.AddUnit(oldUnits.id, oldUnits.level, oldUnits.count);
            _unitPool.RemoveUnit(newUnits.id, newUnits.level, newUnits.count);
            _serverRequest.unitsSwap(newUnits, objectId, slot);
        }

        /// <summary>
        /// Called before the component clears its list, so the full slot list is still readable; it
        /// is copied into an array and returned to the pool in one pack.
        /// </summary>
        private void OnDismiss(int objectId, List<GarrisonItemLevelCount> garrisonSlots)
        {
            _serverRequest.unitsDismissGarrison(objectId);
            Common.Data.ItemLevelCount[] items = new Common.Data.ItemLevelCount[garrisonSlots.Count];
            for (int i = 0; i < garrisonSlots.Count; i++)
            {
                var item = garrisonSlots[i];
                items[i] = new Common.Data.ItemLevelCount(item.id, item.level, item.count);
            }
            
            _unitPool.AddUnitPack(items);
            _onChange.Invoke();
        }

        public GarrisonComponent GetByObjectId(int objectId)
        {
            return _garrisonCollection.GetValue(objectId);
        }
        
        public IEnumerable<GarrisonComponent> Collection { get => _garrisonCollection.Values; }
        
        public override void Dispose()
        {
            base.Dispose();
            foreach (var component in _garrisonCollection.Values)
            {
                component.ADD_UNIT -= OnUnitAddToGarrison;
                component.REMOVE_UNIT -= OnUnitRemoveFromGarrison;
            }
            _garrisonCollection.Clear();
            _buildingManager.ADD -= OnBuildingAdd;
            _buildingManager.REMOVE -= OnBuildingRemove;
        }
    }
}
