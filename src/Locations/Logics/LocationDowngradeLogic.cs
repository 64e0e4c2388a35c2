/*
 * Runs timed building downgrades. Add attaches a DowngradeComponent to the building, takes its
 * duration from the time-for-action record one level below, claims a builder and tracks the
 * component both in _collection and by object id. On each logic tick, timeHandler recomputes
 * remaining time from FinishTime and finishes any entry that reaches zero. Finish calls LevelDown
 * and then Remove, which returns the builder, destroys the component, raises CHANGE and deletes
 * the building once its level is 0. The tick stays subscribed only while something is pending, and
 * a location load forces one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Locations.Components;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Types;

namespace Locations.Logics
{
    public class LocationDowngradeLogic : LocationLogic
    {
        private readonly OneListener<int> _changeListener = new OneListener<int>();
        /// <summary>
        /// Slots can be null between a Remove and a later tick pass, so Count and GetCollection
        /// skip them.
        /// </summary>
        private readonly List<DowngradeComponent> _collection = new List<DowngradeComponent>();
        private readonly Dictionary<int, DowngradeComponent> _objectIds = new Dictionary<int, DowngradeComponent>();
        [Injection.Inject] private AudioManager _audioManager;
        [Injection.Inject] public Net.ServerRequestManager _serverRequestManager;

        [Injection.Inject] private Records.Initialization.TimeForActionsRecordMap _timeForActionRecordMap;
        [Injection.Inject] private LocationBuildingManager _buildingManager;
        [Injection.Inject] private LocationBuilderLogic _builderLogic;

        public event Action<int> CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }

        /// <summary>
        /// Counts non-null slots, because removed entries stay as null until they are packed out.
        /// </summary>
        public int Count
        {
            get { return _collection.Count(t => t != null); }
        }

        public override void Dispose()
        {
            if (Initialized)
            {
                Location.Loaded -= LocationLoaded;
                base.Dispose();
                _collection.Clear();
                _objectIds.Clear();
            }
        }

        /// <summary>
        /// An id that is already tracked, or one with no building, adds nothing. Unless instant is
        /// set, a building that needs a builder while none is free is logged and dropped. A NaN
        /// remainingTime means the full duration: a record time of 60 at unscaledTime 100 gives
        /// FinishTime 160. An instant add finishes at once.
        /// </summary>
        public void Add(int objectId, float remainingTime = float.NaN, bool finishBuilderPath = false,
            bool instant = false)
        {
            if (!_objectIds.ContainsKey(objectId))
            {
                LocationBuilding building = _buildingManager.Get(objectId);
                if (building)
                {
                    if (!instant)
                    {
                        if (_builderLogic.NeedBuilder(building.BuildingId, building.Level))
                        {
                            if (_builderLogic.Available <= 0)
                            {
                                Logger.Log("[LocationUpgradeLogic][Add]Свободных билдеров нет!");
                                return;
                            }
                        }
                    }
                    DowngradeComponent t = building.GetComponent<DowngradeComponent>() ?? building.AddComponent<DowngradeComponent>();
                    // The duration is looked up for the current level minus one. With no record
                    // and a NaN remainingTime, TotalTime is 0 and the entry finishes on the next
                    // tick.
                    Records.Initialization.TimeForActionRecord tfaRec = _timeForActionRecordMap.GetTimeForAction(building.BuildingId, building.Level - 1, GameObjectType.Building, GameActionType.ChangeLevel);
                    t.TotalTime = tfaRec != null ? tfaRec.time : 0;
                    float finalRemainingTime = float.IsNaN(remainingTime) ? t.TotalTime : remainingTime;
                    t.RemainingTime = finalRemainingTime;
                    t.FinishTime = TimeManager.unscaledTime + finalRemainingTime;
                    _collection.Add(t);
                    _objectIds.Add(objectId, t);
                    // CHANGE fires here on add, and again from Remove when the entry ends.
                    _changeListener.Invoke(objectId);
                    if (!instant)
                        _builderLogic.AttachBuilder(building.Id, finishBuilderPath);
                    else
                        Finish(objectId);
                }
            }
            // Subscribes the tick handler while anything is pending. Remove detaches it when the
            // count drops to 0.
            if (Count > 0)
                LogicTick += timeHandler;
        }

        public void Cancel(int[] objectIds)
        {
            Remove(objectIds);
        }

        public void Cancel(int objectId)
        {
            Remove(objectId);
        }

        public bool Contains(int objectId)
        {
            return _objectIds.ContainsKey(objectId);
        }

        /// <summary>
        /// Each id passed must be tracked, because Remove looks it up with the dictionary indexer.
        /// LevelDown runs before removal, so the level Remove reads already reflects it.
        /// </summary>
        public void Finish(int[] objectIds)
        {
            foreach (int objId in objectIds)
            {
                if (_objectIds.ContainsKey(objId))
                {
                    _objectIds[objId].LevelDown();
                }
            }
            Remove(objectIds);
        }

        public void Finish(int objectId)
        {
            if (_objectIds.ContainsKey(objectId))
            {
                DowngradeComponent t = _objectIds[objectId];
                t.LevelDown();
            }
            _audioManager.Play("sound_remove_landscape", AudioClipChannel.Sound);
            Remove(objectId);
        }

        public void Remove(int[] objectIds)
        {
            foreach (var objId in objectIds)
            {
                Remove(objId);
            }
        }

        /// <summary>
        /// The id must be tracked, because the dictionary indexer throws for an unknown id. Level
        /// is read before the component is destroyed, and when it is 0 the building is removed from
        /// the building manager after CHANGE has fired.
        /// </summary>
        public void Remove(int objectId)
        {
            _builderLogic.ReturnBuilder(objectId);
            DowngradeComponent t = _objectIds[objectId];
            int level = t.Level;
            int index = _collection.IndexOf(t);
            if (index != -1)
            {
                _collection[index] = null;
            }
            t.Dispose();
            _objectIds.Remove(objectId);
            UnityEngine.Object.Destroy(t);
            if (Count == 0)
            {
                LogicTick -= timeHandler;
            }
            _changeListener.Invoke(objectId);
            if (level == 0)
            {
                _buildingManager.Remove(objectId, BuildingFlag.Default);
            }
        }

        public DowngradeComponent GetById(int objectId)
        {
            DowngradeComponent result;
            if (_objectIds.TryGetValue(objectId, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// GetCollection returns a fresh array, so sorting it leaves _collection untouched.
        /// </summary>
        public DowngradeComponent[] GetListByMinRemainingTime()
        {
            DowngradeComponent[] result = GetCollection();
            // The sort is not stable, so equal times keep no guaranteed order.
            Array.Sort(result, CompareUpgradeAscending);
            return result;
        }

        /// <summary>
        /// Sorts in descending order by swapping the comparison arguments.
        /// </summary>
        public DowngradeComponent[] GetListByMaxRemainingTime()
        {
            DowngradeComponent[] result = GetCollection();
            Array.Sort(result, CompareUpgradeDescending);
            return result;
        }

        protected override void Initialize()
        {
            _collection.Clear();
            Location.Loaded += LocationLoaded;
        }

        /// <summary>
        /// Runs one tick pass as soon as a location loads, finishing downgrades whose FinishTime
        /// has already passed.
        /// </summary>
        private void LocationLoaded(Location location)
        {
            timeHandler();
        }

        /// <summary>
        /// Sized by Count, so exactly the non-null entries are copied, in list order.
        /// </summary>
        public DowngradeComponent[] GetCollection()
        {
            DowngradeComponent[] array = new DowngradeComponent[Count];
            int count = _collection.Count;
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                if (_collection[i] != null)
                {
                    array[index] = _collection[i];
                    index++;
                }
            }
            return array;
        }

        public DowngradeComponent[] GetCollectionByType(BuildingType type)
        {
            DowngradeComponent[] components = null;

            DowngradeComponent[] allComponents = GetCollection();
            if (allComponents != null && allComponents.Length > 0)
            {
                // The filter compares against the requested type. An empty collection yields
                // null, not an empty array.
                components = allComponents.Where(x => x.LocationBuilding.Type == (ParentType)type).ToArray();
            }
            return components;
        }

        /// <summary>
        /// Uses the same packing scheme as the effect tick: live entries move down to slot index
        /// and the tail is trimmed. A finished entry has already moved to slot index when Finish
        /// runs, and Remove nulls that slot, so the list can keep nulls until a later pass.
        /// </summary>
        private void timeHandler()
        {
            float time = TimeManager.unscaledTime;
            int count = _collection.Count;
            int index = 0;
            int i = 0;
            for (; i < count; i++)
            {
                DowngradeComponent t = _collection[i];
                if (t != null)
                {
                    if (index != i)
                    {
                        _collection[index] = t;
                        _collection[i] = null;
                    }
                    // Derived from the absolute FinishTime rather than decremented: FinishTime 160
                    // at time 150 gives 10. A value at or below 0 is clamped to 0 before
                    // finishing.
                    t.RemainingTime = t.FinishTime - time;
                    if (t.RemainingTime <= 0f)
                    {
                        t.RemainingTime = 0f;
                        int objectId = t.ObjectId;
                        Finish(new[] { objectId });
                    }
                    index++;
                }
            }
            if (index != i)
            {
                while (i < count)
                {
                    _collection[index++] = _collection[i++];
                }
                _collection.RemoveRange(index, count - index);
            }
        }

        private static int CompareUpgradeAscending(DowngradeComponent x, DowngradeComponent y)
        {
            return x.RemainingTime.CompareTo(y.RemainingTime);
        }

        private static int CompareUpgradeDescending(DowngradeComponent x, DowngradeComponent y)
        {
            return y.RemainingTime.CompareTo(x.RemainingTime);
        }
    }
}
