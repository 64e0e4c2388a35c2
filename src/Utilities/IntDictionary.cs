using System.Collections;
using System.Collections.Generic;

namespace Utilities
{
    /// <summary>
    /// A dictionary keyed by int, filled from record tables. Enumerator can be kept in a field
    /// and run again after Reset.
    /// </summary>
    public class IntDictionary<TValue> : IEnumerable<KeyValuePair<int, TValue>>
    {
        private readonly Dictionary<int, TValue> _dictionary;

        public IntDictionary()
        {
            _dictionary = new Dictionary<int, TValue>();
        }

        public IntDictionary(int capacity)
        {
            _dictionary = new Dictionary<int, TValue>(capacity);
        }

        public int Count
        {
            get { return _dictionary.Count; }
        }

        /// <summary>
        /// A key never set reads as the default value, e.g. 0 for a rate no mine produces.
        /// </summary>
        public TValue this[int key]
        {
            get
            {
                TValue value;
                // A missing key gives default without throwing, unlike Dictionary's indexer. A
                // stored default reads the same as a missing key, so use TryGetValue or
                // ContainsKey to tell them apart.
                _dictionary.TryGetValue(key, out value);
                return value;
            }
            // Setting adds or overwrites; a key that is already there raises no error.
            set { _dictionary[key] = value; }
        }

        public bool TryGetValue(int key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        public bool ContainsKey(int key)
        {
            return _dictionary.ContainsKey(key);
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        /// <summary>
        /// Makes room for count entries in all.
        /// </summary>
        public void ExpandCapacity(int count)
        {
            // A count at or below the present capacity changes nothing; a negative one throws.
            _dictionary.EnsureCapacity(count);
        }

        public static Enumerator Enumerate(IntDictionary<TValue> dictionary)
        {
            return new Enumerator(dictionary);
        }

        /// <summary>
        /// Going through the interface boxes the struct enumerator on every call. Enumerate gives
        /// one object that can be kept and Reset.
        /// </summary>
        public IEnumerator<KeyValuePair<int, TValue>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public class Enumerator : IEnumerator<KeyValuePair<int, TValue>>, IEnumerable<KeyValuePair<int, TValue>>
        {
            private readonly IntDictionary<TValue> _owner;
            /// <summary>
            /// Dictionary's enumerator is a struct, so this field must not be readonly; otherwise
            /// MoveNext would advance a copy and never progress.
            /// </summary>
            private Dictionary<int, TValue>.Enumerator _enumerator;

            public Enumerator(IntDictionary<TValue> owner)
            {
                _owner = owner;
                _enumerator = owner._dictionary.GetEnumerator();
            }

            public KeyValuePair<int, TValue> Current
            {
                get { return _enumerator.Current; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                // This takes a fresh enumerator from the first entry. After an add to the
                // dictionary, MoveNext throws until Reset is called.
                _enumerator = _owner._dictionary.GetEnumerator();
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// This gives back the same object, so a foreach uses it up. Dispose does nothing, so
            /// Reset makes it run again.
            /// </summary>
            public IEnumerator<KeyValuePair<int, TValue>> GetEnumerator()
            {
                return this;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this;
            }
        }
    }
}
