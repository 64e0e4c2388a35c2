/*
 * Defines per-level user map visuals and a map that indexes them by level from a MapRecord.
 */
namespace Records 
{
    public class MapUserRecord
    {
        public int level;
        public string prefab;
        public string icon;
    }

    public class MapUserRecordMap
    {
        private MapUserRecord[] _collection;
        private Utilities.IntDictionary<MapUserRecord> _map; 

        public MapUserRecordMap()
        { }

        public void Parse(MapRecord map)
        {
            // A null map or null users keep the earlier collection and index.
            if (map != null && map.users != null)
            {
                _collection = map.users;

                if (_map == null)
                {
                    _map = new Utilities.IntDictionary<MapUserRecord>(_collection.Length);
                }
                else
                {
                    _map.ExpandCapacity(_collection.Length);
                }

                foreach (var item in _collection)
                {
                    // Keyed by level, not by a record id, so when two records share a level the
                    // later one is kept.
                    _map[item.level] = item;
                }
            }
        }

        public MapUserRecord[] Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Returns null before any successful Parse, or for an unknown level.
        /// </summary>
        public MapUserRecord Get(int level)
        {
            MapUserRecord result = null;
            if (_map != null) _map.TryGetValue(level, out result);
            return result;
        }
    }
}
