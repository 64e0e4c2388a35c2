/*
 * Tracks timed obstacle removals on the location. Add attaches an ObstacleComponent to the
 * building, sets a finish time, registers the component by object id and in a tick list, and takes
 * a builder. Each logic tick, OnTime updates the remaining times, and once a finish time passes,
 * Finish removes the building from the manager and returns its builder. Cancel stops a removal
 * early and returns the builder but keeps the building. Finished or cancelled entries are set to
 * null in the list rather than removed, and OnTime packs the list as it iterates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Locations.Components;
using Locations.Managers;
using Pirates.Types;
using UnityEngine;

namespace Locations.Logics
{
    public class LocationObstacleLogic : LocationLogic
    {
        [Injection.Inject] private LocationBuildingManager _buildings;
        [Injection.Inject] private LocationBuilderLogic _builder;
        [Injection.Inject] public Net.ServerRequestManager _serverRequestManager;
        [Injection.Inject] private Records.Initialization.TimeForActionsRecordMap _timeForActionRecordMap;

        /// <summary>
        /// Tick list in insertion order; it can hold null slots left by Remove or Cancel until
        /// OnTime packs them.
        /// </summary>
        private readonly List<ObstacleComponent> _collection;
        public List<ObstacleComponent> Collection
        {
            get { return _collection; }
        }
        /// <summary>
        /// Lookup of the same components by building object id, used to reject duplicate Adds and
        /// to find entries for Remove and Cancel.
        /// </summary>
        private readonly Dictionary<int, ObstacleComponent> _objectIds;

        public ObstacleComponent GetObstacle(int objectId)
        {
            return _objectIds.GetValue(objectId);
        }

        public LocationObstacleLogic()
        {
            _collection = new List<ObstacleComponent>();
            _objectIds = new Dictionary<int, ObstacleComponent>();
        }

        public override void Dispose()
        {
            // Only an initialized instance has subscribed to the manager and tick events, so an
            // uninitialized one skips all cleanup.
            if (Initialized)
            {
                _buildings.REMOVE -= OnBuildingRemoveHandler;
                _buildings.REMOVE_ALL -= OnBuildingRemoveAllHandler;
                RemoveObstacles();
                LogicTick -= OnTime;
                base.Dispose();

                foreach (var keyValuePair in _objectIds)
                {
                    keyValuePair.Value.Dispose();
                }

                _collection.Clear();
                _objectIds.Clear();
                _buildings = null;
            }
        }

        protected override void Initialize()
        {
            _buildings.REMOVE += OnBuildingRemoveHandler;
            _buildings.REMOVE_ALL += OnBuildingRemoveAllHandler;
            LogicTick += OnTime;
        }

        /// <summary>
        /// An id that is already tracked is ignored. The NaN default means the duration is read
        /// from the change-level time record for one level below the building's current level.
        /// </summary>
        public void Add(int objectId, float remainingTime = Single.NaN)
        {
            if (!_objectIds.ContainsKey(objectId))
            {
                var building = _buildings.Get(objectId);
                // When this building's level needs a builder and none is free, the call is logged
                // and abandoned before any component is added.
                if (_builder.NeedBuilder(building.BuildingId, building.Level) && _builder.Available <= 0)
                {
                    Common.Utilities.Logger.Log("[LocationObstacleLogic][Add]Свободных билдеров нет!");
                    return;
                }

                var component = building.GetOrAddComponent<ObstacleComponent>();
                if (Single.IsNaN(remainingTime))
                {
                    var record = _timeForActionRecordMap.GetTimeForAction(building.BuildingId, building.Level - 1, GameObjectType.Building, GameActionType.ChangeLevel);
                    remainingTime = record.time;
                }
                // The finish time is absolute in unscaled time, for example unscaledTime 100 with
                // 30 remaining gives FinishTime 130.
                component.FinishTime = TimeManager.unscaledTime + remainingTime;
                component.RemainingTime = remainingTime;
                _objectIds[objectId] = component;
                _collection.Add(component);
                _builder.AttachBuilder(objectId, false);
                LogicTick += OnTime;
            }
        }

        /// <summary>
        /// The entry is cleared only while the building still exists in the manager and still
        /// carries the component.
        /// </summary>
        public void Remove(int objectId)
        {
            if (_objectIds.ContainsKey(objectId))
            {
                var building = _buildings.Get(objectId);
                if (building != null)
                {
                    var component = building.GetComponent<ObstacleComponent>();
                    if (component != null)
                    {
                        _builder.ReturnBuilder(objectId);
                        _buildings.Remove(objectId);
                        var index = _collection.IndexOf(component);
                        // The slot is set to null instead of removed so that OnTime, which calls
                        // this through Finish while walking the list by index, does not see later
                        // entries shift under it.
                        _collection[index] = null;
                        _objectIds.Remove(objectId);
                        // Ticks are unsubscribed once no non-null component is left in the list.
                        if(!HasRemovingObstacle())
                            LogicTick -= OnTime;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Remove, the building stays in the manager; only the component is disposed, zeroed
        /// and destroyed, and the builder is returned.
        /// </summary>
        public void Cancel(int objectId)
        {
            if (_objectIds.ContainsKey(objectId))
            {
                var component = _objectIds[objectId];
                if (component != null)
                {
                    component.Dispose();
                    _objectIds.Remove(objectId);
                    component.RemainingTime = 0;
                    var index = _collection.IndexOf(component);
                    _collection[index] = null;
                    UnityEngine.Object.Destroy(component);
                    _builder.ReturnBuilder(objectId);
                    if(!HasRemovingObstacle())
                        LogicTick -= OnTime;
                }
            }
        }

        public void Finish(int objectId)
        {
            Remove(objectId);
        }

        /// <summary>
        /// Returns the landscape building with the lowest id, or null when there is none; for ids
        /// 12, 7 and 30 it returns 7.
        /// </summary>
        public LocationBuilding GetFirstToRemove()
        {
            var buildings = _buildings.GetByType(BuildingType.Landscape);
            return buildings.OrderBy(obj => obj.Id).FirstOrDefault();
        }

        /// <summary>
        /// Example: with [A, null, B] and neither finished, A stays at 0 and actual becomes 1, the
        /// null slot is skipped, then B moves to index 1 and slot 2 is set to null, leaving [A, B,
        /// null].
        /// </summary>
        private void OnTime()
        {
            float time;
            var actual = 0;
            var current = 0;
            for (; current < _collection.Count; current++)
            {
                var component = _collection[current];
                if (component != null)
                {
                    // actual counts kept entries, current is the index being visited; a gap
                    // means something was finished or nulled earlier.
                    if (actual != current)
                    {
                        // When a component that was just moved down finishes, Remove finds it at
                        // the new index through IndexOf and sets that slot to null, so the next
                        // kept entry moves into it.
                        _collection[actual] = component;
                        _collection[current] = null;
                    }
                    time = TimeManager.unscaledTime;
                    component.RemainingTime = component.FinishTime - time;
                    if (component.RemainingTime <= 0f || time >= component.FinishTime)
                    {
                        component.RemainingTime = 0f;
                        // Finish nulls this entry through Remove.
                        Finish(component.LocationObject.Id);
                    }
                    else
                    {
                        actual++;
                    }
                }
            }
            if (actual != current)
            {
                var count = _collection.Count;
                while (current < count)
                {
                    _collection[actual++] = _collection[current++];
                }
                _collection.Capacity = count;
            }
        }   
        

        /// <summary>
        /// True while any slot still holds a component; Remove and Cancel use this to decide
        /// whether to stop listening to ticks.
        /// </summary>
        private bool HasRemovingObstacle()
        {
            return _collection.Any(component => component != null);
        }

        private void OnBuildingRemoveAllHandler()
        {
            RemoveObstacles();
        }

        private void OnBuildingRemoveHandler(LocationBuilding locationBuilding)
        {
            // Only landscape buildings carry obstacle components here; the component is destroyed
            // and its id mapping dropped.
            if (locationBuilding.Type == BuildingType.Landscape)
            {
                var component = locationBuilding.GetComponent<ObstacleComponent>();
                UnityEngine.Object.Destroy(component);
                _objectIds.Remove(locationBuilding.Id);
            }
        }

        private void RemoveObstacles()
        {
            foreach (var component in _objectIds.Values)
            {
                (component as IDisposable)?.Dispose();
                UnityEngine.Object.Destroy(component);
            }
            _objectIds.Clear();
            _collection.Clear();
        }
    }
}
