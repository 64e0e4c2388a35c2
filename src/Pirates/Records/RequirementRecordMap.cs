/*
 * Indexes requirement records in two ways. One key is the full actor, action, id, level and
 * instant tuple; the other is a group key from actor, action and instant only, which leads to
 * every record sharing those. RequirementActorRecord offers filters over its items by requirement
 * type. Both Get overloads call TryToInit first, which hands this map to the injected
 * InitializationManager. IsNeedToInit stays true while both dictionaries are empty. Parse clears
 * and rebuilds both indexes together.
 */
using Injection;
using Pirates.Managers;
using Pirates.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.Records
{
    public class RequirementActorRecord
    {
        public GameObjectType actor;
        public GameActionType action;
        public int id;
        public int level;
        public bool instant;
        public RequirementItemRecord[] items;

        /// <summary>
        /// Appends matching items to the caller's list, or to a new list when result is null. It
        /// returns that list, so matches from several records can be gathered into one.
        /// </summary>
        public List<RequirementItemRecord> Get(RequirementType type, List<RequirementItemRecord> result)
        {
            if (result == null)
            {
                result = new List<RequirementItemRecord>();
            }

            if (items != null)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    var item = items[i];
                    if (item.type != type) continue;

                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Lazy: items is read only when the sequence is enumerated, not when Get is called.
        /// </summary>
        public IEnumerable<RequirementItemRecord> Get(RequirementType type)
        {
            if (items != null)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    var item = items[i];
                    if (item.type != type) continue;
                    yield return item;
                }
            }
        }

        public RequirementItemRecord GetFirst()
        {
            // Null when items is null or empty.
            return items != null && items.Length > 0 ? items[0] : null;
        }

        /// <summary>
        /// Checks items in array order and returns the first one the predicate accepts, or null.
        /// </summary>
        public RequirementItemRecord GetFirst(Func<RequirementItemRecord, bool> predicate)
        {
            if (items != null && items.Length > 0)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    if (predicate(items[i]))
                    {
                        return items[i];
                    }
                }
            }

            return null;
        }

        public RequirementItemRecord GetFirst(RequirementType type)
        {
            if (items != null)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    var item = items[i];
                    if (item.type != type) continue;
                    return item;
                }
            }

            return null;
        }
    }

    public class RequirementItemRecord
    {
        public RequirementType type;
        public int id;
        public int value;
    }

    public class RequirementRecordMap : IDisposable, IParse
    {
        [Inject]
        private InitializationManager _initializationManager;

        private Dictionary<long, RequirementActorRecord> _map;
        private Dictionary<int, RequirementActorRecord[]> _mapBy;

        public RequirementRecordMap()
        {
            _map = new Dictionary<long, RequirementActorRecord>();
            _mapBy = new Dictionary<int, RequirementActorRecord[]>();
        }

        /// <summary>
        /// An empty array passed to Parse also leaves this true.
        /// </summary>
        public bool IsNeedToInit
        {
            get
            {
                return _map.Count == 0 && _mapBy.Count == 0;
            }
        }

        /// <summary>
        /// The cast throws if arg is of another type. A null arg leaves both indexes as they were.
        /// </summary>
        public void Parse(object arg)
        {
            var data = (RequirementActorRecord[])arg;

            if (data != null)
            {
                // Clearing first makes a second Parse replace the earlier data rather than merge
                // with it.
                _map.Clear();
                _mapBy.Clear();

                var groups = new Dictionary<int, List<RequirementActorRecord>>();

                foreach (var record in EnumerableArrayPool<RequirementActorRecord>.Pop(data))
                {
                    // If two records share the full key, the later one wins here, but both still
                    // appear in their group array.
                    _map[GetIndex(record.actor, record.action, record.id, record.level, record.instant)] = record;

                    var groupIndex = GetIndex(record.actor, record.action, record.instant);
                    List<RequirementActorRecord> group;
                    if (!groups.TryGetValue(groupIndex, out group))
                    {
                        group = new List<RequirementActorRecord>();
                        groups[groupIndex] = group;
                    }

                    group.Add(record);
                }

                // Each group array keeps the records in their input order.
                foreach (var pair in groups)
                {
                    _mapBy[pair.Key] = pair.Value.ToArray();
                }
            }
        }

        public RequirementActorRecord[] Get(GameObjectType actor, GameActionType action, bool instant = false)
        {
            TryToInit();

            RequirementActorRecord[] records;
            // An unknown group gives null, not an empty array.
            _mapBy.TryGetValue(GetIndex(actor, action, instant), out records);
            return records;
        }

        public RequirementActorRecord Get(GameObjectType actorType, GameActionType actionType, int id, int level, bool instant = false)
        {
            TryToInit();

            RequirementActorRecord record;
            _map.TryGetValue(GetIndex(actorType, actionType, id, level, instant), out record);
            return record;
        }

        public void Dispose()
        {
        }

        private long GetIndex(GameObjectType actor, GameActionType action, int id, int level, bool instant)
        {
            // Level in bits 0-7, id in 8-23, action in 24-31, actor in 32-39, instant in bit 40.
            // Example: actor 2, action 1, id 10, level 3, not instant gives 8606714371. Keys stay
            // distinct only while level fits 0..255 and id fits 0..65535.
            return ((long)(instant ? 1 : 0) << 40) | ((long)actor << 32) | ((long)action << 24) | ((long)id << 8) | level;
        }

        private int GetIndex(GameObjectType actor, GameActionType action, bool instant)
        {
            // Action in bits 0-7, actor in 8-15, instant in bit 16. Example: actor 2, action 1,
            // instant gives 66049.
            return ((instant ? 1 : 0) << 16) | ((int)actor << 8) | (int)action;
        }

        private void TryToInit()
        {
            _initializationManager.TryToInit<RequirementActorRecord[]>(this);
        }
    }
}
