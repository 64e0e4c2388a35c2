/*
 * Wraps a List<T> so that every member touching it runs inside a lock on one private object, which
 * is exposed as SyncRoot. The list is kept by reference, not copied, so code still holding the
 * original List<T> reaches it without the lock. Enumeration runs over a snapshot array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Tasks
{
    /// <summary>
    /// Locks each call on SyncRoot around the list it wraps; a caller holds SyncRoot around steps
    /// that must go together.
    /// </summary>
    public class SynchronizedList<T> : IList<T>
    {
        private readonly List<T> _list;
        private readonly object _root = new object();

        public SynchronizedList(List<T> list)
        {
            _list = list;
        }

        /// <summary>
        /// Monitor locks are reentrant, so members can still be called while a caller holds
        /// SyncRoot, for example to check Count and then RemoveAt as one step.
        /// </summary>
        public object SyncRoot { get { return _root; } }
        public int Count { get { lock (_root) { return _list.Count; } } }
        public bool IsReadOnly { get { return false; } }

        public T this[int index]
        {
            get { lock (_root) { return _list[index]; } }
            set { lock (_root) { _list[index] = value; } }
        }

        public void Add(T item) { lock (_root) { _list.Add(item); } }
        public void Clear() { lock (_root) { _list.Clear(); } }
        public bool Contains(T item) { lock (_root) { return _list.Contains(item); } }
        public void CopyTo(T[] array, int arrayIndex) { lock (_root) { _list.CopyTo(array, arrayIndex); } }
        public int IndexOf(T item) { lock (_root) { return _list.IndexOf(item); } }
        public void Insert(int index, T item) { lock (_root) { _list.Insert(index, item); } }
        public bool Remove(T item) { lock (_root) { return _list.Remove(item); } }
        public void RemoveAt(int index) { lock (_root) { _list.RemoveAt(index); } }
        /// <summary>
        /// Not part of IList&lt;T&gt;; an invalid range throws just as List&lt;T&gt;.RemoveRange
        /// does.
        /// </summary>
        public void RemoveRange(int index, int count) { lock (_root) { _list.RemoveRange(index, count); } }

        /// <summary>
        /// Walks a copy, so the list may change meanwhile.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (_root)
            {
                // ToArray copies the list under the lock, so changes made after this call are not
                // seen by the returned enumerator.
                return ((IEnumerable<T>)_list.ToArray()).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
