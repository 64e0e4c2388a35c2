/*
 * Keeps LocationSummary entries both as an insertion-ordered list and in a dictionary keyed by Id.
 * Add ignores any location whose Id is already known, so the two stay in step. Lookup returns the
 * default for an unknown id. After Dispose both containers are null, so Add and GetLocationRecord
 * throw.
 */
using System;
using System.Collections.Generic;

namespace Pirates.Records
{
    public class LocationRecordMap : IDisposable
    {
        #region Members

        private Dictionary<Int32, LocationSummary> _dictionary = new Dictionary<Int32, LocationSummary>();
        private List<LocationSummary> _collection = new List<LocationSummary>();

        #endregion

        #region Properties

        /// <summary>
        /// Get LocationSummary collection
        /// </summary>
        public List<LocationSummary> Collection
        {
            get { return _collection; }
        }

        #endregion

        #region Methods
      
        public LocationSummary GetLocationRecord(Int32 id)
        {
            LocationSummary result;
            // An unknown id leaves result at its default value, which is returned.
            _dictionary.TryGetValue(id,out result);

            return result;
        }

        public void Add(LocationSummary location)
        {
            if (!_dictionary.ContainsKey(location.Id))
            {
                _collection.Add(location);

                _dictionary.Add(location.Id, location);
            }
        }

        public void Dispose()
        {   
            _dictionary = null;
            _collection = null;
        }

        #endregion
    }
}
