/*
 * Keeps the offer array given to Parse and finds a record by id with a linear scan. Parse must
 * have received a non-empty array before Get is called, since the array starts unset.
 */
#region using

using Injection;

#endregion

namespace Pirates.Records.Initialization {
    public class OfferDetailRecordMap {
        private OfferDetailRecord[] _collection;

        public void Parse(OfferDetailRecord[] data) {
            // Null or empty input is ignored, so any previously parsed collection stays in place.
            if (data == null || data.Length == 0) return;
            _collection = data;
        }

        public OfferDetailRecord[] Collection => _collection;

        public OfferDetailRecord Get(int id) {
            for (var i = 0; i < _collection.Length; i++)
                if (_collection[i].id == id)
                    return _collection[i];
            return null;
        }
    }
}
