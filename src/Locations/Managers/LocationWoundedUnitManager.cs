/*
 * Tracks wounded units as counts keyed by a hash of unit id and level, fed from ItemLevelCount
 * arrays. Parce replaces the whole set, AddWoundedUnits merges counts into it, and the remove
 * methods subtract and drop any entry that reaches zero or below. CHANGE fires after a non-empty
 * add or remove batch and after a single remove that found its entry. Parce with a null or empty
 * array clears the set without firing it.
 */
using System.Collections.Generic;
using System.Linq;
using Pirates;
using Pirates.Utilities;
using Common.Data;

namespace Locations.Managers
{
    public class LocationWoundedUnitManager: LocationManager
    {
        private Dictionary<int, ItemLevelCount> _collection = new Dictionary<int, ItemLevelCount>();
        private List<int> _needRemoveUnits = new List<int>();
        private readonly OneListener _onChange = new OneListener();
        public event System.Action CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }
        public void Parce(ItemLevelCount[] woundedUnits)
        {
            _collection.Clear();
            AddWoundedUnits(woundedUnits);
        }
        public void AddWoundedUnits(ItemLevelCount[] woundedUnits)
        {
            if(woundedUnits != null && woundedUnits.Length > 0)
            {
                foreach (var unit in woundedUnits)
                {
                    // Id and level together form the key. Example: adding (id 7, level 2, count 3)
                    // and then (7, 2, 4) leaves one entry with count 7.
                    var hash = Int2HashCode.GetHashCode(unit.id, unit.level);
                    if (!_collection.ContainsKey(hash))
                    {
                        _collection.Add(hash, unit);
                    }
                    else
                    {
                        _collection.GetValue(hash).count += unit.count;
                    }
                }
                _onChange.Invoke();
            }
        }

        public void RemoveWoundedUnits(ItemLevelCount[] removeUnits)
        {
            // Keys to drop are gathered in this reused list and removed after the pass. Example:
            // an entry with count 5 is dropped by removing 5 or 8, and unknown pairs are skipped.
            _needRemoveUnits.Clear();
            if (removeUnits != null && removeUnits.Length > 0)
            {
                foreach (var unit in removeUnits)
                {
                    var hash = Int2HashCode.GetHashCode(unit.id, unit.level);
                    ItemLevelCount orgUnit;
                    if (_collection.TryGetValue(hash, out orgUnit))
                    {
                        orgUnit.count -= unit.count;
                        if (orgUnit.count <= 0)
                        {
                            _needRemoveUnits.Add(hash);
                        }
                    }
                }
                foreach (var hash in _needRemoveUnits)
                {
                    _collection.Remove(hash);
                }
                _onChange.Invoke();
            }
        }

        public void RemoveWoundedUnit(ItemLevelCount removeUnit)
        {
            var hash = Int2HashCode.GetHashCode(removeUnit.id, removeUnit.level);
            ItemLevelCount orgUnit;
            if(_collection.TryGetValue(hash, out orgUnit))
            {
                // If no entry matches, nothing changes and CHANGE is not fired.
                orgUnit.count -= removeUnit.count;
                if (orgUnit.count <= 0)
                {
                    _collection.Remove(hash);
                }
                _onChange.Invoke();
            }
        }

        public int GetUnitCountByIdLevel(int id, int level)
        {
            var hash = Int2HashCode.GetHashCode(id, level);
            // Gives 0 for any id and level pair not held.
            if(_collection.ContainsKey(hash))
            {
                return _collection[hash].count;
            }
            return 0;
        }

        /// <summary>
        /// Builds a new list on each call, so changing the list does not change which entries are
        /// stored.
        /// </summary>
        public List<ItemLevelCount> Collection { get { return _collection.Values.ToList(); } }
    }
}
