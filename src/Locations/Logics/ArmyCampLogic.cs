/*
 * Tracks army camps on a location. Every added building of type Mainmast gets an ArmyCampComponent
 * stored by building id, and removing the building destroys that component. Adding units checks
 * the unit record and the camp, updates the camp's counts, asks ArmyCampUnitLogic to spawn the
 * units and raises CHANGE. CHANGE also fires when the location finishes loading and when camps
 * change after initialization. The totals read across all camps, and level-ups are pushed to each
 * camp's unit component.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Common.Utilities;
using Injection;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;

namespace Locations.Logics
{
    
    public class ArmyCampLogic : LocationLogic
    {
        [Inject]
        private LocationBuildingManager _buildings;

        [Inject]
        private LocationUnitManager _unitManager;
        
        [Inject]
        private UnitRecordMap _unitMap;
        
        [Inject]
        private ArmyCampUnitLogic _unitLogic;

        [Inject]
        private ResearchLogic _researchLogic;
       
        [Inject]
        private LevelManager _levelManager;
        
        /// <summary>
        /// Keyed by building id. Only Mainmast buildings are stored.
        /// </summary>
        private readonly Dictionary<int, ArmyCampComponent> _camps;
        private readonly OneListener _change = new OneListener();

        public ArmyCampLogic()
        {
            _camps = new Dictionary<int, ArmyCampComponent>();
        }

        public event Action CHANGE
        {
            add => _change.Add(value);
            remove => _change.Remove(value);
        }

        public void AddUnitToCamp(int unitId, int toCampId, int fromBarrackId)
        {
            var unitRecord = _unitMap.GetById(unitId);
            if (unitRecord == null) return;
            
            var camp = GetById(toCampId);
            if (camp == null) return;
            
            // The count is recorded on the camp before the unit is spawned, and listeners are told
            // last.
            camp.Add(unitId, 1);
            _unitLogic.CreateFromBarrack(unitId, toCampId, fromBarrackId);
            _change.Invoke();
        }

        public void AddUnit(int unitId, int toCampId, int count = 1)
        {
            // Zero or negative counts are ignored and CHANGE is not raised.
            if (count <= 0) return;
            
            var unitRecord = _unitMap.GetById(unitId);
            if (unitRecord == null) return;
            
            var camp = GetById(toCampId);
            if (camp == null) return;
            
            camp.Add(unitId, count);
            _unitLogic.Create(unitId, toCampId, count);
            _change.Invoke();
        }

        protected override void Initialize()
        {
            _buildings.ADD += OnBuildingAddHandler;
            _buildings.REMOVE += OnBuildingRemoveHandler;
            _buildings.REMOVE_ALL += OnBuildingRemoveAllHandler;

            // One CHANGE after loading stands in for the per-building notifications skipped while
            // the location is not yet initialized.
            Location.Loaded += OnLocationLoadedHandler;
            
            _levelManager.OnLevelUp += LevelManagerOnLevelUp;
        }

        private void LevelManagerOnLevelUp(ResearchType researchType, int id)
        {
            foreach (var camp in _camps)
            {
                var campId = camp.Key;
                
                var building = _buildings.Get(campId);
                if (building == null) continue;
                
                var unitComponent = building.GetComponent<ArmyCampUnitComponent>();
                if (unitComponent == null) continue;
                
                // The same level is looked up for every camp. Camps without a building or a unit
                // component are skipped.
                var level = _levelManager.GetLevel(researchType, id);
                
                unitComponent.SetLevel(id, level);
            }
        }

        public override void Dispose()
        {
            _buildings.ADD -= OnBuildingAddHandler;
            _buildings.REMOVE -= OnBuildingRemoveHandler;
            _buildings.REMOVE_ALL -= OnBuildingRemoveAllHandler;

            Location.Loaded -= OnLocationLoadedHandler;
            
            _levelManager.OnLevelUp -= LevelManagerOnLevelUp;
            
            // Handlers are detached first, then every camp component is disposed and destroyed.
            RemoveArmyCamps();
            
            base.Dispose();
        }

        private void OnLocationLoadedHandler(Location location)
        {
            UpdateArmyCamp();
        }

        private void OnBuildingRemoveAllHandler()
        {
            RemoveArmyCamps();
        }

        private void OnBuildingRemoveHandler(LocationBuilding building)
        {
            if ((BuildingType) building.Type == BuildingType.Mainmast)
            {
                // Unity defers Destroy to the end of the frame, but the entry leaves the
                // dictionary right away, so the totals stop counting it at once.
                UnityEngine.Object.Destroy(building.GetComponent<ArmyCampComponent>());
                _camps.Remove(building.Id);
                
                if (Location.Initialized)
                {
                    UpdateArmyCamp();
                }
            }
        }

        private void UpdateArmyCamp()
        {
            _change.Invoke();
        }

        private void OnBuildingAddHandler(LocationBuilding building)
        {
            if ((BuildingType) building.Type == BuildingType.Mainmast)
            {
                var camp = building.AddComponent<ArmyCampComponent>();
                // Dictionary.Add throws if a building with the same id is already tracked.
                _camps.Add(building.Id, camp);
                
                if (Location.Initialized)
                {
                    UpdateArmyCamp();
                }
            }
        }

        public IArmyCamp GetById(int objectId)
        {
            // Returns null for an unknown id.
            _camps.TryGetValue(objectId, out var camp);
            return camp;
        }

        public int TotalAvailableSize
        {
            get
            {
                var totalAvailable = 0;
                foreach (var camp in _camps)
                {
                    if (camp.Value != null)
                    {
                        // Free space summed over all camps. A camp of size 20 holding 15 and one
                        // of size 30 holding 30 give 5.
                        totalAvailable += camp.Value.TotalSize - camp.Value.CurrentSize;
                    }
                }

                return totalAvailable;
            }
        }

        public int TotalSize
        {
            get
            {
                var total = 0;
                foreach (var camp in _camps)
                {
                    if (camp.Value != null)
                    {
                        total += camp.Value.TotalSize;
                    }
                }

                return total;
            }
        }
        
        public int TotalOwnedSize
        {
            get
            {
                var owned = 0;
                foreach (var camp in _camps)
                {
                    if (camp.Value != null)
                    {
                        owned += camp.Value.CurrentSize;
                    }
                }

                return owned;
            }
        }

        public List<ItemQuantity> TotalCollectionWithoutLevel
        {
            get
            {
                var total = new List<ItemQuantity>();
                foreach (var camp in _camps)
                {
                    // Entries are appended as they come, so the same unit from two camps appears
                    // twice.
                    foreach (var record in camp.Value.CollectionWithoutLevel)
                    {
                        total.Add(record);
                    }
                }

                return total;
            }
        }
        
        public List<IdLevelQuantity> TotalCollection
        {
            get
            {
                var total = new List<IdLevelQuantity>();

                foreach (var camp in _camps)
                {
                    // A pooled temporary list receives each camp's collection and goes back to the
                    // pool after the merge.
                    var tmp = ListPool<IdLevelQuantity>.Pop(16);
                    foreach (var record in camp.Value.Collection(tmp))
                    {
                        var isAdded = false;
                        foreach (var existing in total)
                        {
                            // Merges by id alone. Camp A with id 3 quantity 2 and camp B with id 3
                            // quantity 5 give one entry of 7, which keeps the level of the first
                            // entry seen.
                            if (existing.id != record.id) continue;
                            
                            isAdded = true;
                            // The entry stored in total is updated in place, so the first record
                            // added for an id is the one that accumulates.
                            existing.quantity += record.quantity;
                            break;
                        }

                        if (!isAdded)
                        {
                            total.Add(record);
                        }
                    }

                    ListPool<IdLevelQuantity>.Push(tmp);
                }

                return total;
            }
        }

        private void RemoveArmyCamps()
        {
            foreach (var camp in _camps)
            {
                var c = camp.Value;
                if (c != null)
                {
                    c.Dispose();
                }

                // Each component is disposed and then destroyed before the dictionary is emptied.
                UnityEngine.Object.Destroy(camp.Value);
            }

            _camps.Clear();
        }
    }
}
