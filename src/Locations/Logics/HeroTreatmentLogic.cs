/*
 * Tracks heroes healing in hero-house buildings and ends their treatment when the time runs out.
 * Building-manager events register each hero house through Add. Add attaches a TreatmentComponent
 * to the house's unit and, when a remaining time is given, starts treatment and puts the component
 * in the per-tick list. LogicHandler refreshes remaining times each tick and calls Finish for
 * expired entries, which tells the server, raises OnComplete, unregisters through Remove and sends
 * the hero back. Remove only nulls list entries, leaving LogicHandler to compact the list.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;
using Net;
using Pirates.Records;
using Pirates.Records.Initialization;
using UnityEngine;

namespace Locations.Logics
{
    public class HeroTreatmentLogic : LocationLogic
    {
        public delegate void OnActionHandler(int buildingId);

        /// <summary>
        /// Entries are nulled rather than removed so indexes stay valid while LogicHandler
        /// iterates; the nulls are squeezed out on a later pass.
        /// </summary>
        private readonly List<TreatmentComponent> _collection = new List<TreatmentComponent>();
        /// <summary>
        /// Every registered house by building object id, whether or not it is currently treating.
        /// </summary>
        private readonly Dictionary<int, TreatmentComponent> _objectIds = new Dictionary<int, TreatmentComponent>();

        private HealthComponent _healthComponent;

        private readonly OneListener<int> _onCompleteListener = new OneListener<int>();
        private readonly OneListener<int> _onAddListener = new OneListener<int>();
        private readonly OneListener<int> _onRemoveListener = new OneListener<int>();
        private readonly OneListener<int> _onTickListener = new OneListener<int>();

        [Inject]
        private LocationBuildingManager _buildingManager;

        [Inject]
        private LocationBuildingManager _buildings;

        [Inject]
        public ServerRequestManager _serverRequestManager;

        public event System.Action<int> OnComplete
        {
            add { _onCompleteListener.Add(value); }
            remove { _onCompleteListener.Remove(value); }
        }

        public event System.Action<int> OnAdd
        {
            add { _onAddListener.Add(value); }
            remove { _onAddListener.Remove(value); }
        }

        public event System.Action<int> OnRemove
        {
            add { _onRemoveListener.Add(value); }
            remove { _onRemoveListener.Remove(value); }
        }

        public event System.Action<int> OnTick
        {
            add { _onTickListener.Add(value); }
            remove { _onTickListener.Remove(value); }
        }

        public int Count
        {
            // Counts non-null entries only, because removed entries stay as null placeholders
            // until LogicHandler compacts them.
            get { return _collection.Count(t => t != null); }
        }



        protected override void Initialize()
        {
            _buildings.ADD += OnBuildingAddHandler;
            _buildings.REMOVE += OnBuildingRemoveHandler;
            _buildings.REMOVE_ALL += OnBuildingRemoveAllHandler;

            LogicTick += LogicHandler;
        }

        public override void Dispose()
        {
            // Skipped when never initialized, since the building events are subscribed only in
            // Initialize.
            if (Initialized)
            {
                foreach (var component in _objectIds.Values)
                {
                    component.Dispose();
                    // Object here is the engine object, so each component is destroyed as well as
                    // disposed.
                    Object.Destroy(component);
                }

                _collection.Clear();
                _objectIds.Clear();

                _onCompleteListener.RemoveAll();
                _onAddListener.RemoveAll();
                _onRemoveListener.RemoveAll();
                _onTickListener.RemoveAll();

                _buildings.ADD -= OnBuildingAddHandler;
                _buildings.REMOVE -= OnBuildingRemoveHandler;
                _buildings.REMOVE_ALL -= OnBuildingRemoveAllHandler;

                _buildings = null;
            }

            base.Dispose();
        }

        private void OnBuildingAddHandler(LocationBuilding building)
        {
            if (building.Type == Pirates.Types.BuildingType.HeroHouse)
            {
                Add(building.Id);
            }
        }

        private void OnBuildingRemoveHandler(LocationBuilding building)
        {
            // The Contains check matters because Remove reads the dictionary with the indexer,
            // which throws for a missing key.
            if (building.Type == Pirates.Types.BuildingType.HeroHouse && Contains(building.Id))
            {
                Remove(building.Id);
            }
        }

        private void OnBuildingRemoveAllHandler()
        {
            // Removing all buildings tears the whole logic down.
            Dispose();
        }

        /// <summary>
        /// The NaN default means register the house only; a positive time also starts treatment,
        /// while zero, negative or NaN starts nothing.
        /// </summary>
        public void Add( int objectId, float treatmentRemainingTime = float.NaN)
        {
            LocationBuilding locationUnitBuilding = _buildings.Get(objectId);

            // A missing building fails the implicit bool check and skips to the tick check at the
            // end.
            if (locationUnitBuilding)
            {
                LocationUnit unit = null;
                
                var heroHouseComponent = locationUnitBuilding.GetComponent<HeroHouseComponent>();

                if (heroHouseComponent == null)
                {
                    MVC.Log.Exception(new System.NullReferenceException());
                    return;
                }

                unit = heroHouseComponent.LocationUnit;

                if (unit == null)
                {
                    MVC.Log.Exception(new System.NullReferenceException());
                    return;
                }
                
                // Reuses a TreatmentComponent already on the unit, so registering the same house
                // twice keeps one component.
                var component = unit.GetComponent<TreatmentComponent>() 
                                            ?? unit.AddComponent<TreatmentComponent>();
                
                if (component == null)
                {
                    MVC.Log.Exception(new System.NullReferenceException(string.Format("HeroTreatmentLogic Add component for {0} == null", objectId)));
                    return;
                }
                
                
                // Re-adding an id overwrites the mapping instead of throwing.
                if (_objectIds.ContainsKey(objectId))
                {
                    _objectIds[objectId] = component;
                }
                else
                {
                    _objectIds.Add(objectId, component);
                }

                if (!float.IsNaN(treatmentRemainingTime) && treatmentRemainingTime > 0)
                {
                    component.Treat(treatmentRemainingTime);
                    // Keeps a restarted treatment from being ticked twice.
                    if (!_collection.Contains(component))
                    {
                        _collection.Add(component);
                    }
                    SendHeroToHeal(objectId);
                    _onAddListener.Invoke(objectId);
                }
            }

            if (Count > 0)
            {
                LogicTick += LogicHandler;
            }
        }

        private void LogicHandler()
        {
            var time = TimeManager.unscaledTime;
            // The length is captured first; entries appended during the pass lie beyond it and are
            // handled on the next tick.
            int numEntries = _collection.Count;
            int writeIndex = 0;
            int readIndex = 0;

            // In-place compaction: live entries slide down to writeIndex as they are met. For [A,
            // null, B], A stays at 0, the null is skipped, and B moves to 1 with its old cell
            // nulled, leaving writeIndex at 2.
            for (; readIndex < numEntries; ++readIndex)
            {
                var treatmentComponent = _collection[readIndex];

                if (treatmentComponent != null)
                {

					// if write index is different than read - move entry to write index and null original position
                    if (writeIndex != readIndex)
                    {
                        _collection[writeIndex] = treatmentComponent;
                        _collection[readIndex] = null;
                    }

                    // Finish looks this id up in _objectIds, so it must equal the id Add
                    // registered the house under.
                    int objectId = treatmentComponent.LocationUnit.UnitInfo.buildingId;

                    _onTickListener.Invoke(objectId);

                    treatmentComponent.RemainingTime = treatmentComponent.FinishTime - time;

                    // When time is up, the value is clamped to 0, the server is told and Finish
                    // runs. Finish calls Remove, which nulls this entry at its new index, and that
                    // null is compacted on the next tick.
                    if (treatmentComponent.RemainingTime <= 0)
                    {                        
                        treatmentComponent.RemainingTime = 0;
                        _serverRequestManager.heroRecoverFinished(objectId:objectId);
                        Finish(objectId);
                    }                   

                    ++writeIndex;
                }
            }


			//remove null entries on disconstructed Building
            if (writeIndex != readIndex)
            {
                while (readIndex < numEntries)
                {
                    _collection[writeIndex++] = _collection[readIndex++];
                }

                // Cells from writeIndex up to numEntries hold only nulls; in the example
                // RemoveRange(2, 1) leaves [A, B], and entries appended after numEntries shift
                // down intact.
                _collection.RemoveRange(writeIndex, numEntries - writeIndex);
            }
        }

        public bool Contains(int objectId)
        {
            return _objectIds.ContainsKey(objectId);
        }

        public void Finish(int objectId)
        {
            TreatmentComponent treatmentComponent;
            // A missing id leaves null and is logged rather than thrown.
            _objectIds.TryGetValue(objectId, out treatmentComponent);

            if (treatmentComponent == null)
            {
                MVC.Log.Exception(new System.NullReferenceException(string.Format("HeroTreatmentLogic[Finish] {0} has no TreatmentComponent", objectId)));
                return;
            }

            treatmentComponent.Finish();

            // OnComplete fires while the component is still registered, so listeners can still
            // reach it through Get; Remove then raises OnRemove.
            _onCompleteListener.Invoke(objectId);
            Remove(objectId);
            SendHeroToPositionBeforeHeal(objectId);
        }

        public void Remove(int[] objectIds)
        {
            foreach (int objectId in objectIds)
            {
                Remove(objectId);
            }
        }

        public void Remove(int objectId)
        {
            // The id must be registered; the indexer throws KeyNotFoundException otherwise.
            TreatmentComponent unitHealth = _objectIds[objectId];

            int index = _collection.IndexOf(unitHealth);

            if (index != -1)
            {
                _collection[index] = null;
            }

            // Lets each IUpdateFinishTime component on the same object refresh before the
            // treatment component is disposed and destroyed.
            var updateFinishTime = unitHealth.GetComponents<IUpdateFinishTime>();

            foreach (var updateFinishTimeComponent in updateFinishTime)
            {
                updateFinishTimeComponent.UpdateFinishTime();
            }

            unitHealth.Dispose();

            _objectIds.Remove(objectId);

            Object.Destroy(unitHealth);

            // Stops ticking once no active entry is left, so idle registered houses do not keep it
            // running.
            if (Count == 0)
            {
                LogicTick -= LogicHandler;
            }

            _onRemoveListener.Invoke(objectId);
        }

        /// <summary>
        /// Returns null for ids that are not registered.
        /// </summary>
        public TreatmentComponent Get(int objectId)
        {
            TreatmentComponent unitHealth;
            _objectIds.TryGetValue(objectId, out unitHealth);
            return unitHealth;
        }

        /// <summary>
        /// True only for a registered house whose component reports that it is treating.
        /// </summary>
        public bool IsTreat(int objectId)
        {
            TreatmentComponent unitHealth;
            _objectIds.TryGetValue(objectId, out unitHealth);

            if ((unitHealth != null) && unitHealth.IsTreat)
            {
                return true;
            }

            return false;
        }

        private void SendHeroToHeal(int objectId)
        {
            HeroHouseComponent heroHouseComponent = _buildingManager
                .Get(objectId)
                .GetComponent<HeroHouseComponent>();

            if (heroHouseComponent)
            {
                heroHouseComponent.SendHeroToHeal();
            }
        }

        private void SendHeroToPositionBeforeHeal(int objectId)
        {
            HeroHouseComponent heroHouseComponent = _buildingManager.Get(objectId).GetComponent<HeroHouseComponent>();
            if (heroHouseComponent)
            {
                heroHouseComponent.SendHeroToPositionBeforeHeal();
            }
        }
    }
}
