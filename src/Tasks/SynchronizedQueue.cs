/*
 * Wraps a LinkedQueue so every operation runs under a private lock object, which is exposed as
 * SyncRoot for callers that need to group several calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Tasks
{
	public class SynchronizedQueue<T> : IEnumerable<T>
	{
		
		private readonly LinkedQueue<T> _queue;
		private readonly object _root;
		
		internal SynchronizedQueue(LinkedQueue<T> queue)
		{
			_queue = queue;
			_root = new object();
		}
		
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			// Only obtaining the enumerator happens under the lock; the enumeration itself runs
			// unlocked unless the caller holds SyncRoot.
			lock(_root)
			{
				return _queue.GetEnumerator();
			}
		}
		
		
		public bool IsSynchronized { get { return true; } }
		public object SyncRoot { get { return _root; } }
		public int Count { get { lock(_root) { return _queue.Count; } } }
		
		
		public void Clear() { lock(_root) { _queue.Clear(); } }
		public bool Contains(T obj) { lock(_root) { return _queue.Contains(obj); } }
		public void Enqueue(T value) { lock(_root) { _queue.Enqueue(value); } }
		public T Dequeue() { lock(_root) { return _queue.Dequeue(); } }
		public IEnumerator GetEnumerator() { lock(_root) { return _queue.GetEnumerator(); } }
		public T Peek() { lock(_root) { return _queue.Peek(); } }
		/// <summary>
		/// Contains and Remove run under one lock, so no other thread can remove the item between
		/// the check and the removal.
		/// </summary>
		public bool Remove(T task) { lock(_root) { if (!_queue.Contains(task)) return false; _queue.Remove(task); return true; } }
		
	}
}
