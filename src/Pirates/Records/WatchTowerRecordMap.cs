/*
 * Stores watch tower records as given by Parse and finds the first record with a matching
 * buildingLevel. Null input is stored too, and lookups then return null or 0.
 */
using System.Linq;

namespace Pirates.Records
{
    public class WatchTowerRecord
    {
        public int buildingLevel;
        public int marchDetalizationLevel;
        public string description;
    }

    public class WatchTowerRecordMap
    {
        private WatchTowerRecord[] _collection;

        public void Parse(WatchTowerRecord[] watchTower)
        {
            _collection = watchTower;
        }

        public WatchTowerRecord[] Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// The argument is matched against buildingLevel. Returns 0 when no record matches.
        /// </summary>
        public int GetDetalizationLevel(int buildingId)
        {
            var record = Get(buildingId);
            return record != null ? record.marchDetalizationLevel : 0;
        }

        public WatchTowerRecord Get(int buildingLevel)
        {
            return _collection == null ? null : _collection.FirstOrDefault(s => s.buildingLevel == buildingLevel);
        }
    }
}
