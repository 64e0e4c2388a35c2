/*
 * Stores how many of each building are allowed at each CC level, keyed by the level and building
 * id packed into one int. Parse has to run first; until then, and for any missing pair, the limit
 * getters return -1. GetNextLimit walks upward through the levels to find where the limit next
 * rises. Dispose drops the map, so later lookups answer as if nothing had been parsed.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Injection;
using MVC.Logger;
using Records.Initialization;
using Types;

namespace Pirates.Records
{
    public class BuildingsCountPerCCLevelRecordMap : IDisposable
    {
		#region Members

        [Inject] private ILogger _logger;

		private Dictionary<int, int> _map;
        private int _ccMaxLevel;

	    #endregion

        public BuildingsCountPerCCLevelRecordMap()
        {
        }

        public int CCMaxLevel
        {
            get { return _ccMaxLevel; }
        }

        /// <summary>
        /// Returns -1 when Parse has not run, or when no count was stored for that building at that
        /// level.
        /// </summary>
        public int GetLimit(int id, int ccLevel)
        {
            int index = GetIndex(id, ccLevel);
            if (_map != null && _map.ContainsKey(index))
            {
                return _map[index];
            }

	        return -1;
        }

	    /// <summary>
	    /// Looks up the level equal to _ccMaxLevel, which Parse sets from the number of records,
	    /// not from their level values.
	    /// </summary>
	    public int GetMaxLimit(int id)
	    {
		    return GetLimit(id, _ccMaxLevel);
	    }

        /// <summary>
        /// Returns a level, not a limit. Example: stored limits 2, 2 and 4 at levels 3, 4 and 5,
        /// with ccLevel 3: the current limit is 2, levels 3 and 4 are skipped, and 5 is returned.
        /// If the walk passes the last stored level and ends above _ccMaxLevel, the result is
        /// _ccMaxLevel; otherwise it is -1.
        /// </summary>
        public int GetNextLimit(int buildingId, int ccLevel)
        {
            var maxLimit = GetLimit(buildingId, ccLevel);

            var level = ccLevel;
            var index = GetIndex(buildingId, level);
            while (_map != null && _map.ContainsKey(index))
            {
                if (_map[index] <= maxLimit)
                {
                    level++;
                    index = GetIndex(buildingId, level);
                }
                else return level;
            }

            if (level > _ccMaxLevel) return _ccMaxLevel;

            return -1;
        }

        public void Parse(BuildingsCountPerCCLevelRecord[] data)
        {
            if (data == null)
            {
                _logger.Error("BuildingCountPerCCLevelRecord data = NULL");
                return;
            }

            // Counts records, including null ones that the loop below skips.
            _ccMaxLevel = data.Length;

            _map = new Dictionary<int, int>();

            foreach (var record in data)
            {
                if (record == null || record.items == null) continue;
                
                foreach (var item in record.items)
                {
                    int index = GetIndex(item.id, record.level);
                    // If a building appears twice for the same level, the later count replaces the
                    // earlier one.
                    _map[index] = item.count;
                }
            }

        }

        public void Dispose()
        {
            _map = null;
        }

		#region Private

	    private int GetIndex(int buildingId, int ccLevel)
	    {
            // Level in the high bits, building id in the low 16 bits. Example: level 3 and id 5
            // give 196613. Keys stay distinct only while ids fit in 0..65535.
            return ccLevel << 16 | buildingId;
	    }

	    #endregion
    }
}
