/*
 * Indexes unit item records by id: Parse keeps the raw array and fills a dictionary, GetById reads
 * that dictionary, and Dispose drops both.
 */
namespace Pirates.Records
{
    #region using

    using System;
    using System.Collections.Generic;
    using global::Records.Initialization;

    #endregion

    public class UnitItemRecordMap:IDisposable
    { 
        private UnitItemRecord[] _collection;
        private Dictionary<int, UnitItemRecord> _unitItems;    
        
        #region Public constructors

        public UnitItemRecordMap()
        {
            _unitItems = new Dictionary<int, UnitItemRecord>();
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Returns null for an unknown id, and also after Dispose since the dictionary is gone.
        /// </summary>
        public UnitItemRecord GetById(int id)
        {
            var result = default(UnitItemRecord);
            if (_unitItems != null)
                _unitItems.TryGetValue(id, out result);
            
            return result;
        }
        public void Dispose()
        {
            _collection = null;
            _unitItems = null;
        }
        #endregion

        public void Parse(UnitItemRecord[] data)
        {
            // The array is stored before the null check, so Parse(null) leaves Collection null and
            // the dictionary empty; a duplicate id makes Add throw.
            _collection = data;

            _unitItems.Clear();
            if (_collection == null)
                return;
            foreach (var record in _collection)
            {
                _unitItems.Add(record.id,record);
            }
        }
        public UnitItemRecord[] Collection => _collection;
    }
}
