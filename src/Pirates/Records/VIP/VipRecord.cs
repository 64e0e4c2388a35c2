/*
 * Maps VIP level to required points, with one map for Silver and a second for every other type,
 * reached through GetTarget. Parse refills both maps and keeps the raw array for the auto-complete
 * lookup. Level totals are cached; Parse resets them to -1, so they are recounted on next read.
 * GetLevelForPoints finds the level whose points bracket holds the given amount.
 */
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.Records.VIP
{
    public class VIPRecord
    {
        public int id;
        public global::Types.VIPType type;
        public int level;
        public int points;
        public int maxAutoCompliteQuestType;
    }

    public class VIPRecordMap
    {
        private VIPRecord[] _collection;

        private readonly IntDictionary<int> _silvers = new IntDictionary<int>();
        private readonly IntDictionary<int> _golds = new IntDictionary<int>();

        /// <summary>
        /// -1 means not counted yet since the last Parse.
        /// </summary>
        private int _totalSilverLevels = -1;
        private int _totalGoldLevels = -1;

        public int TotalSilverLevels
        {
            get
            {
                if (_totalSilverLevels == -1)
                {
                    _totalSilverLevels = GetTotalLevels(global::Types.VIPType.Silver);
                }
                return _totalSilverLevels;
            }
        }

        public int TotalGoldLevels
        {
            get
            {
                if (_totalGoldLevels == -1)
                {
                    _totalGoldLevels = GetTotalLevels(global::Types.VIPType.Gold);
                }
                return _totalGoldLevels;
            }
        }

        public void Parse(VIPRecord[] records)
        {
            // On null or empty input, earlier maps, collection and cached totals stay as they
            // were.
            if (records.IsNullOrEmpty()) return;

            _silvers.Clear();
            _golds.Clear();

            _silvers.ExpandCapacity(records.Length);
            _golds.ExpandCapacity(records.Length);

            _collection = records;

            foreach (var record in records)
            {
                if (record == null) continue;
                
                var dictionary = GetTarget(record.type);
                // A repeated type and level keeps the later points value.
                dictionary[record.level] = record.points;
            }

            _totalSilverLevels = -1;
            _totalGoldLevels = -1;
        }

        private int GetTotalLevels(global::Types.VIPType type)
        {
            var dictionary = GetTarget(type);

            // A count of distinct levels, not the highest level number.
            return !dictionary.IsNullOrEmpty() ? dictionary.Count : 0;
        }

        /// <summary>
        /// Returns i where target[i] &lt;= points &lt; target[i+1], with levels expected to run
        /// from 0 without gaps. Example: 0, 100 and 300 points for levels 0, 1 and 2 give level 1
        /// for 150 points. Any amount inside no bracket, such as 500, gives Count, here 3.
        /// </summary>
        public int GetLevelForPoints(int points, global::Types.VIPType type)
        {
            var target = GetTarget(type);

            // Runs up to Count inclusive; the ContainsKey checks guard the i + 1 lookup at the
            // top.
            for (var i = 0; i <= target.Count; i++)
            {
                if (target.ContainsKey(i) && target.ContainsKey(i + 1) && points >= target[i] && points < target[i + 1])
                {
                    return i;
                }
            }

            return target.Count;
        }

        public int GetPointsForLevel(int level, global::Types.VIPType type)
        {
            var target = GetTarget(type);

            int result;

            // Unknown levels give 0 points.
            return target != null && target.TryGetValue(level, out result) ? result : 0;
        }

        /// <summary>
        /// Scans the raw records for the first one matching type and level. Returns 0 when none
        /// matches or nothing was parsed.
        /// </summary>
        public int GetAutoCompleteForLevel(global::Types.VIPType type, int level)
        {
            if (_collection.IsNullOrEmpty())
            {
                return 0;
            }

            for (var i = 0; i < _collection.Length; i++)
            {
                if (_collection[i] == null)
                {
                    continue;
                }

                if (_collection[i].type == type && _collection[i].level == level)
                {
                    return _collection[i].maxAutoCompliteQuestType;
                }
            }

            return 0;
        }

        public VIPRecord[] Collection
        {
            get { return _collection; }
        }

        private IntDictionary<int> GetTarget(global::Types.VIPType type)
        {
            return type == global::Types.VIPType.Silver ? _silvers : _golds;
        }
    }
}
