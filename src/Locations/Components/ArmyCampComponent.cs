/*
 * Tracks the units housed in an army-camp building. Add and Remove change a quantity list keyed by
 * unit id together with two running totals. Collection turns that list into id/level/quantity
 * entries, taking each unit's current research level from the level manager. Capacity comes from
 * the building's level info, so AvailableSize is capacity minus the running size. Both totals
 * change by the same count everywhere, so CurrentSize counts units, not any per-unit size. Dispose
 * clears the state only once.
 */
using Common.Data;
using Locations.Components;
using Locations.Logics;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Locations.Components
{
    public class ArmyCampComponent : LocationBuildingComponent, IArmyCamp
    {
        [Inject]
        private UnitRecordMap _unitRecordMap;

        [Inject]
		private LevelManager _levelManager;

        /// <summary>
        /// Holds one entry per unit id as created by Add. Entries stay in the list when their
        /// quantity drops to zero; only RemoveAll deletes them.
        /// </summary>
        private List<ItemQuantity> _collection;
        private int _unitCount;
        private int _currentSize;
        private bool _disposed;

        public ArmyCampComponent()
        {
            _collection = new List<ItemQuantity>();
        }

        public int ObjectId
        {
            get { return LocationObject.Id; }
        }

        public int UnitsCount
        {
            get { return _unitCount; }
        }

        public int TotalSize
        {
            get { return LocationBuilding.BuildingLevelInfo.capacity; }
        }

        public int CurrentSize
        {
            get { return _currentSize; }
        }

        public int AvailableSize
        {
            // Add does no capacity check, so this goes negative once more than capacity is housed:
            // capacity 20 with 25 housed gives -5.
            get { return TotalSize - _currentSize; }
        }

        public void Add(int unitId, int count = 1)
        {
            if (count <= 0)
            {
                return;
            }

            var unitRecord = _unitRecordMap.GetById(unitId);
            _currentSize += count;
            _unitCount += count;
            // Reuses an existing entry so that repeated adds accumulate: adding id 7 twice with
            // count 3 leaves a single entry with quantity 6.
            var collectionUnit = _collection.FirstOrDefault(item => item.id == unitId);
            if (collectionUnit == null)
            {
                collectionUnit = new ItemQuantity();
                collectionUnit.id = unitRecord.id;
                _collection.Add(collectionUnit);
            }

            collectionUnit.quantity += count;
        }

        public void Remove(int unitId, int count = 1)
        {
            if (count <= 0)
            {
                return;
            }

            var unitRecord = _unitRecordMap.GetById(unitId);
            // The totals drop even when no entry for the id exists, and nothing is clamped, so
            // removing more than was added makes the values negative.
            _currentSize -= count;
            _unitCount -= count;

            // Only the first matching entry changes, which is enough because Add keeps one entry
            // per id.
            foreach (var itemQuantity in _collection)
            {
                if (itemQuantity.id == unitId)
                {
                    itemQuantity.quantity -= count;
                    break;
                }
            }
        }

        public void RemoveAll()
        {
            _currentSize = 0;
            _unitCount = 0;
            _collection.Clear();
        }

        public int GetUnitCount(int unitId)
        {
            foreach (var itemQuantity in _collection)
            {
                if (itemQuantity.id == unitId)
                {
                    return itemQuantity.quantity;
                }
            }

            return 0;
        }

        public override void Dispose()
        {

            // The flag turns repeated calls into no-ops, so base.Dispose and RemoveAll run only
            // once.
            if (!_disposed)
            {
                base.Dispose();

                RemoveAll();
                _unitRecordMap = null;
                _disposed = true;
            }
        }

        /// <summary>
        /// Returns the live internal list, so a caller that edits it changes the per-id quantities
        /// but not the two totals.
        /// </summary>
        public List<ItemQuantity> CollectionWithoutLevel
        {
            get { return _collection; }
        }

        public List<IdLevelQuantity> Collection(List<IdLevelQuantity> result = null)
        {
            // A list passed in by the caller is appended to without being cleared, which lets it
            // be reused; otherwise a new list is made.
            result = result ?? new List<IdLevelQuantity>();

            foreach (var itemQuantity in _collection)
            {

                var idLevelQuantity = new IdLevelQuantity()
                {
                    id = itemQuantity.id,
                    quantity = itemQuantity.quantity,
                    level = _levelManager.GetLevel(ResearchType.Unit, itemQuantity.id)
                };
                result.Add(idLevelQuantity);
            }
            return result;
        }
    }
}
