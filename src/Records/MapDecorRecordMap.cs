/*
 * Holds map decor records taken from a MapRecord and finds one by id with a linear scan.
 */
using Records.Initialization;
using System.Linq;

namespace Records 
{
    public class MapDecorRecord
    {
        public int id;
        public string prefab;
        public Point[] geodata;

        public string name;
        public string icon;
        public string description;
    }

    public class MapDecorRecordMap 
    {
        private MapDecorRecord[] _list;

        public MapDecorRecordMap()
        {
        }

        /// <summary>
        /// A null map keeps the previous list.
        /// </summary>
        public void Parse(MapRecord map)
        {
            if (map != null)
                _list = map.decors;
        }

        public MapDecorRecord Get(int id)
        {
            // Returns null for an unknown id, and throws if no list has ever been set.
            return _list.FirstOrDefault(d => d.id == id);
        }
    }
}
