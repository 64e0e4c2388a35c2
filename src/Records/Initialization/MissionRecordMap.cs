/*
 * Keeps mission records and an optional mission map, and indexes the records by id for GetById.
 */
using System;
using System.Collections.Generic;

using MVC;
using Common.Data;
using Utilities;
using System.Linq.Expressions;

namespace Records.Initialization
{
    public class MissionRecordMap : IDisposable
    {
        private MissionRecord[] _collection;
        private MissionMap _map;
        private readonly Dictionary<Int32, MissionRecord> _dictionary = new Dictionary<Int32, MissionRecord>();

        public MissionRecordMap()
        {

        }
        public void Parse(MissionRecord[] data, MissionMap dataMap = null)
        {
            // Null data returns early and keeps every earlier value, including the map.
            if (data == null) return;
            _map = dataMap;
            _collection = data;

            _dictionary.Clear();
            foreach (var item in _collection)
            {
                // Add throws on a repeated mission id.
                _dictionary.Add(item.id, item);
            }
        }
        public MissionRecord GetById(Int32 id)
        {
            return _dictionary.GetValue(id);
        }
        public MissionRecord[] Collection
        {
            get { return _collection; }
        }
        public MissionMap Map
        {
            get { return _map; }
        }
        public Int32 TotalStars()
        {
            // Counts three stars per mission, so 12 missions give 36.
            return _collection == null ? 0 : _collection.Length * 3;
        }
        public void Dispose()
        {
            // Dispose leaves the map in place.
            _dictionary.Clear();
            _collection = null;
        }
    }
}
