/*
 * Holds achievement records in a list and finds one by type and level with a linear scan.
 * AchievementLevelRecord is a separate holder for level data.
 */
namespace Records.Initialization
{
	using System;
	using System.Collections.Generic;
    
    public class AchievementLevelRecord
    {
        public int level;
        public string description;
        public int value;
        public int[] rewards;
    }

    public class AchievementRecord
    {
        public string id;
        public AchievementType type;
        public int level;
        public int value;
    }

    public class AchievementRecordMap : IDisposable
    {
        private List<AchievementRecord> _collection = new List<AchievementRecord>();
    
        public AchievementRecordMap()
        {
        }

        public List<AchievementRecord> GetAllAchievementRecord()
        {
            // Returns the live list, so changes made by callers affect later lookups.
            return _collection;
        }
        
        public AchievementRecord GetAchievement(AchievementType type, int level)
        {
            // Returns the first match in insertion order, or null if none matches.
            for (int i = 0; i < _collection.Count; i++)
            {
                if ((_collection[i].type == type) && (_collection[i].level == level))
                {
                    return _collection[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Appends instead of replacing, so calling Parse twice keeps both sets; null data is
        /// ignored.
        /// </summary>
        public void Parse(AchievementRecord[] data)
        {
            if (data == null)
                return;

            _collection.AddRange(data);
        }

        public void Dispose()
        {
            // Every other member reads the list, so the map cannot be used after Dispose.
            _collection = null;
        }
    }
}
