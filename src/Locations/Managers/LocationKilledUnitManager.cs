/*
 * Keeps the killed units for a location, keyed by id and level through Int2HashCode. Parce
 * replaces the whole set and merges duplicate keys by summing their counts. The remove methods
 * subtract counts and drop entries that reach zero or below. CHANGE follows every effective
 * update, and KILLED_UNITS_REMOVE also follows batch removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Pirates.Utilities;

namespace Locations.Managers {
    public class LocationKilledUnitManager : LocationManager {
        
        private Dictionary<int, ItemLevelCount> _collection = new Dictionary<int, ItemLevelCount>();
        private List<int> _needRemoveUnits = new List<int>();

        private readonly OneListener _onChange = new OneListener();
        private readonly OneListener<ItemLevelCount[]> _onRemoveUnits = new OneListener<ItemLevelCount[]>();

        public event Action CHANGE {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        public event Action<ItemLevelCount[]> KILLED_UNITS_REMOVE {
            add { _onRemoveUnits.Add(value); }
            remove { _onRemoveUnits.Remove(value); }
        }

        #region Single

        /// <summary>
        /// Clears first, so a null or empty array leaves the set empty without raising CHANGE.
        /// </summary>
        public void Parce(ItemLevelCount[] killedUnits) {
            _collection.Clear();
            
            if (killedUnits != null && killedUnits.Length > 0) {
                foreach (ItemLevelCount unit in killedUnits) {
                    int hash = Int2HashCode.GetHashCode(unit.id, unit.level);
                    // The first unit with a key is stored and later ones add their counts to it:
                    // counts 2 and 3 for one id and level give 5.
                    if (!_collection.ContainsKey(hash)) _collection.Add(hash, unit);
                    else
                        _collection.GetValue(hash).count += unit.count;
                }

                _onChange.Invoke();
            }
        }

        public void RemoveKilledUnits(ItemLevelCount[] removeUnits) {
            _needRemoveUnits.Clear();
           
            if (removeUnits != null && removeUnits.Length > 0) {
                foreach (ItemLevelCount unit in removeUnits) {
                    int hash = Int2HashCode.GetHashCode(unit.id, unit.level);
                    ItemLevelCount unitCollection;
                    if (_collection.TryGetValue(hash, out unitCollection)) {
                        unitCollection.count -= unit.count;
                        // Keys are collected and removed after the loop. With a stored count of 5,
                        // removing 3 leaves 2 and removing 5 drops the entry.
                        if (unitCollection.count <= 0)  _needRemoveUnits.Add(hash);
                    }
                }
                for (int i = 0; i < _needRemoveUnits.Count; i++) {
                    _collection.Remove(_needRemoveUnits[i]);
                }
               
                // Listeners receive the requested units as passed in, including any that were not
                // in the set.
                _onRemoveUnits.Invoke(removeUnits);
                _onChange.Invoke();
            }
        }

        /// <summary>
        /// Raises only CHANGE, and only when the unit was present.
        /// </summary>
        public void RemoveKilledUnit(ItemLevelCount removeUnit) {
            int hash = Int2HashCode.GetHashCode(removeUnit.id, removeUnit.level);
            ItemLevelCount unitCollection;
            if (_collection.TryGetValue(hash, out unitCollection)) {

                unitCollection.count -= removeUnit.count;
                if (unitCollection.count <= 0)  _collection.Remove(hash);
                
                _onChange.Invoke();
            }
        }
        #endregion // Single

        #region Helper Methods

        public int GetUnitCountByIdLevel(int id, int level) {
            int hash = Int2HashCode.GetHashCode(id, level);
            ItemLevelCount unit;
            if (_collection.TryGetValue(hash, out unit))
                return unit.count;
            else
                return 0;
        }

        public int GetTotalUnitCount() {
            int count = 0;
            foreach (ItemLevelCount unit in _collection.Values) {
                count += unit.count;
            }
            return count;
        }

        #endregion
        
        #region Getters And Setters

        /// <summary>
        /// Builds a new list on every read, so changes to it do not reach the set.
        /// </summary>
        public List<ItemLevelCount> Collection {
            get {
                return _collection.Values.ToList();
            }
        }

        #endregion // Getters And Setters
    }
}
