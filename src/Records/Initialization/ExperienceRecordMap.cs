/*
 * Holds an array of experience values indexed by level, stored exactly as Parse receives it.
 */
using System;

namespace Records.Initialization
{
    public class ExperienceRecordMap 
    {
        private Int32[] _collection;
        public ExperienceRecordMap()
        {
            
        }
        public void Parse(Int32[] collection)
        {
            _collection = collection;
        }
        /// <summary>
        /// Получить данные по уровню
        /// </summary>
        /// <returns>1 if level wasn't find</returns>
        public Int32 Get(int level)
        {
            // An out-of-range level or a missing array returns 1 instead of throwing. For example,
            // with three values, level 3 or level -1 gives 1.
            if (_collection == null || level < 0 || level >= _collection.Length) return 1;
            return _collection[level];
        }
    }
}
