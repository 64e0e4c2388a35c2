/*
 * Defines deposit records with per-level visuals and speeds, and a map that indexes the deposits
 * of a MapRecord by id. Parse keeps the array as Collection and fills the id index, which Get
 * reads.
 */
using System.Runtime.CompilerServices;

namespace Records 
{
    public class MapDepositRecord
    {
        public int id;
        public int resourceId;
        public DepositType type;

        public string name;
        public string icon;
        public string description;
        public MapDespositLevelRecord[] levels;
    }

    public class MapDepositRecordMap
    {
        private MapDepositRecord[] _collection;
        private Utilities.IntDictionary<MapDepositRecord> _map; 

        public MapDepositRecordMap()
        {}

        public void Parse(MapRecord map)
        {
            // A null map or null deposits keep the earlier collection and index.
            if (map != null && map.deposits != null)
            {
                _collection = map.deposits;
                if (_map == null)
                {
                    _map = new Utilities.IntDictionary<MapDepositRecord>(_collection.Length);
                }
                else
                {
                    _map.ExpandCapacity(_collection.Length);
                }

                foreach (var item in _collection)
                {
                    // A later record overwrites an earlier entry with the same id. No Clear call
                    // comes first.
                    _map[item.id] = item;
                }
            }
        }

        public MapDepositRecord[] Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Returns null before any successful Parse, or for an unknown id.
        /// </summary>
        public MapDepositRecord Get(int id)
        {
            MapDepositRecord result = null; 
            if (_map != null) _map.TryGetValue(id, out result);
            return result;
        }
    }
}
