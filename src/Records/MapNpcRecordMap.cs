/*
 * Defines map NPC records with per-level hit points, shot price and items, and a map that indexes
 * the NPCs of a MapRecord by id. Parse keeps the array as Collection and fills an id index, which
 * Get reads.
 */
using Common.Data;

namespace Records 
{
    public class MapNpcLevelRecord
    {
        public int hp;
        public int shotPrice;
        public ItemLevelCount[] items;
    }

    public class MapNpcRecord
    {
        public int id;
        public string name;
        public string description;
        public string prefab;        
        public MapNpcLevelRecord[] levels;
        public string icon;

        /// <summary>
        /// Levels are zero-based positions in the array: with two entries, level 1 is the last one
        /// and level 2 gives null. Throws if levels is null.
        /// </summary>
        public MapNpcLevelRecord GetLevel(int level)
        {
            if(level >= 0 && level < levels.Length)
            {
                return levels[level];
            }
            return null;
        }
    }

    public class MapNpcRecordMap
    {
        private MapNpcRecord[] _collection;
        private Utilities.IntDictionary<MapNpcRecord> _map;

        public MapNpcRecordMap()
        {
        }

        public void Parse(MapRecord map)
        {
            // A null map or null npcs keep the earlier collection and index.
            if (map != null && map.npcs != null)
            {
                _collection = map.npcs;
                if (_map == null)
                {
                    _map = new Utilities.IntDictionary<MapNpcRecord>(_collection.Length);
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

        public MapNpcRecord[] Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Returns null before any successful Parse, or for an unknown id.
        /// </summary>
        public MapNpcRecord Get(int id)
        {
            MapNpcRecord result = null;
            if (_map != null) _map.TryGetValue(id, out result);
            return result;
        }
    }
}
