/*
 * Holds hero set records loaded by Parse and answers lookups by id through a dictionary built from
 * the same array. Parse must run before GetById can find anything, and Dispose empties both the
 * dictionary and the stored array.
 */
using System;
using System.Collections.Generic;
using Records.Initialization;

namespace Pirates.Records
{
    public class HeroSetsRecordMap 
    {
        private global::Records.Initialization.HeroSetRecord[] _collection;
        private readonly Dictionary<int, global::Records.Initialization.HeroSetRecord> _dictionary = new Dictionary<Int32, global::Records.Initialization.HeroSetRecord>();

        public HeroSetsRecordMap() { }
        public global::Records.Initialization.HeroSetRecord[] Collection
        {
            get { return _collection; }
        }
        /// <summary>
        /// An absent id returns null, because TryGetValue leaves result at its default.
        /// </summary>
        public global::Records.Initialization.HeroSetRecord GetById(Int32 value)
        {
            global::Records.Initialization.HeroSetRecord result;
            _dictionary.TryGetValue(value, out result);
            return result;
        }
        public void Parse(global::Records.Initialization.HeroSetRecord[] data)
        {
            _dictionary.Clear();
            _collection = data;
            if (data == null) return;

            foreach (var item in data)
            {
                // Add throws on a repeated id, so the array must hold unique ids. After such a
                // throw, the dictionary keeps only the entries added before it.
                _dictionary.Add(item.id, item);
            }           
        }
        public void Dispose()
        {
            _dictionary.Clear();
            _collection = null;
        }
    }
}
