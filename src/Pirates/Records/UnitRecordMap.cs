/*
 * Indexes unit records by id, and hero units separately, and provides three comparers. Each
 * comparer orders by level where there is one, then by trainPosition, then by id. Parse replaces
 * the contents and UnitRecordLevels flattens every unit's levels into one sorted array. The
 * ItemLevelCount comparer looks up trainPosition through this map, so Parse must have run and
 * every compared id must be present. After Dispose, GetById returns null but GetHero and Parse
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Records.Initialization;
using Types;
using Utilities;

namespace Pirates.Records
{
    public class UnitRecordMap : IDisposable
    {
        private UnitRecord[] _collection;

        private IntDictionary<UnitRecord> _units;
        private Dictionary<int, UnitRecord> _heroes;

        private readonly IComparer<ItemLevelCount> _comparerItemLevelCount;

        private readonly IComparer<UnitRecord> _comparerUnitRecord;

        private readonly IComparer<UnitRecordLevel> _comparerUnitRecordLevel;

        /// <summary>
        /// Example: entries at level 1 for unit 7 (position 2) and unit 3 (position 5) sort unit 7
        /// first, because level ties and position 2 &lt; 5.
        /// </summary>
        public class ComparerItemLevelCountByTrainPosition : IComparer<ItemLevelCount>
        {
            private readonly UnitRecordMap _recordMap;

            public ComparerItemLevelCountByTrainPosition(UnitRecordMap recordMap)
            {
                _recordMap = recordMap;
            }

            public int Compare(ItemLevelCount left, ItemLevelCount right)
            {
                if (left.level > right.level) return 1;

                if (left.level < right.level) return -1;

                // An id missing from the map makes GetById return null, and reading trainPosition
                // then throws.
                if (_recordMap.GetById(left.id).trainPosition > _recordMap.GetById(right.id).trainPosition)
                    return 1;

                if (_recordMap.GetById(left.id).trainPosition < _recordMap.GetById(right.id).trainPosition)
                    return -1;

                if (left.id > right.id) return 1;

                return left.id < right.id ? -1 : 0;
            }
        }

        /// <summary>
        /// Ignores levels; it orders only by trainPosition, then id.
        /// </summary>
        public class ComparerUnitRecordByTrainPosition : IComparer<UnitRecord>
        {
            public int Compare(UnitRecord left, UnitRecord right)
            {
                if (left.trainPosition > right.trainPosition) return 1;

                if (left.trainPosition < right.trainPosition) return -1;

                if (left.id > right.id) return 1;

                return left.id < right.id ? -1 : 0;
            }
        }

        /// <summary>
        /// Same order as the ItemLevelCount comparer, but reads trainPosition from the attached
        /// record, with no map lookup.
        /// </summary>
        public class ComparerUnitRecordLevelByTrainPosition : IComparer<UnitRecordLevel>
        {
            public int Compare(UnitRecordLevel left, UnitRecordLevel right)
            {
                if (left.level > right.level) return 1;

                if (left.level < right.level) return -1;

                if (left.record.trainPosition > right.record.trainPosition)
                    return 1;

                if (left.record.trainPosition < right.record.trainPosition)
                    return -1;

                if (left.record.id > right.record.id) return 1;

                return left.record.id < right.record.id ? -1 : 0;
            }
        }


        public UnitRecordMap()
        {
            _units = new IntDictionary<UnitRecord>();
            _heroes = new Dictionary<int, UnitRecord>();
            // Receives this map, so comparisons see whatever was parsed last at the time they run.
            _comparerItemLevelCount = new ComparerItemLevelCountByTrainPosition(this);
            _comparerUnitRecord = new ComparerUnitRecordByTrainPosition();
            _comparerUnitRecordLevel = new ComparerUnitRecordLevelByTrainPosition();
        }

        public IComparer<UnitRecordLevel> ComparerUnitRecordLevel
        {
            get { return _comparerUnitRecordLevel; }
        }

        public IComparer<UnitRecord> ComparerUnitRecord
        {
            get { return _comparerUnitRecord; }
        }

        public IComparer<ItemLevelCount> ComparerItemLevelCount
        {
            get { return _comparerItemLevelCount; }
        }

        public UnitRecord GetById(int id)
        {
            UnitRecord result = null;

            if (_units != null) _units.TryGetValue(id, out result);

            return result;
        }

        public UnitRecord GetHero(int unitId)
        {
            UnitRecord result;

            _heroes.TryGetValue(unitId, out result);

            return result;
        }

        /// <summary>
        /// Returns whichever hero the dictionary enumerates first, which Dictionary does not
        /// promise to keep in a fixed order; null when there are no heroes.
        /// </summary>
        public UnitRecord GetHero()
        {
            return _heroes.Values.FirstOrDefault();
        }

        public void Dispose()
        {
            _collection = null;
            _units = null;
            _heroes = null;
        }

        /// <summary>
        /// Lazy filter over Collection. It throws if Collection is null when called.
        /// </summary>
        public IEnumerable<UnitRecord> GetUnitsRecordsByBuildingId(int buildingId)
        {
            return Collection.Where(item => item.buildingId == buildingId);
        }

        /// <summary>
        /// data must be non-null, since its Length is read. A repeated id keeps the last record.
        /// </summary>
        public void Parse(UnitRecord[] data)
        {
            _collection = data;

            _units.Clear();
            _heroes.Clear();

            _units.ExpandCapacity(data.Length);

            foreach (var unitRecord in _collection)
            {
                // Heroes are also stored in _units, so GetById finds them too.
                if (unitRecord.IsHero) _heroes[unitRecord.id] = unitRecord;

                _units[unitRecord.id] = unitRecord;
            }
        }

        public UnitRecord[] Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Builds a new sorted array on every access, with zero-based level indexes. Example: unit
        /// A (position 1) with two levels and unit B (position 0) with one sort as B level 0, A
        /// level 0, A level 1.
        /// </summary>
        public UnitRecordLevel[] UnitRecordLevels
        {
            get
            {
                var collection = new List<UnitRecordLevel>();

                foreach (var unitRecord in _collection)
                    for (var i = 0; i < unitRecord.levels.Length; i++)
                    {
                        collection.Add(new UnitRecordLevel
                        {
                            record = unitRecord, 
                            level = i,
                            levelRecord = unitRecord.levels[i]
                        });
                    }

                var result = collection.ToArray();
                Array.Sort(result, _comparerUnitRecordLevel);

                return result;
            }
        }
    }
}
