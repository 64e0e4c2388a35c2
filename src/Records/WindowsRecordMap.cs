/*
 * Holds shop window records from Parse, with no null check, and finds one by label with a linear
 * scan that returns the first match.
 */
using Pirates;
using Records.Initialization;
using Types;

namespace Records
{
    public class WindowsRecordMap
    {
        private ShopWindowRecord[] _collection;

        public ShopWindowRecord[] Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Throws NullReferenceException before Parse, after Dispose, or after a null Parse, since
        /// _collection is then null.
        /// </summary>
        public ShopWindowRecord GetByLabel(string label)
        {
            foreach (var wr in _collection)
            {
                if (label == wr.label) return wr;
            }

            return null;
        }

        public void Parse(ShopWindowRecord[] data)
        {
            _collection = data;
        }

        public void Dispose()
        {
            _collection = null;
        }
    }
}
