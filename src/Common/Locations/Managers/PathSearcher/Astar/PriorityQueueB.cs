/*
 * Items are kept in a list as an implicit binary min-heap, where the children of index i sit at
 * 2i+1 and 2i+2. Index 0 therefore always holds the item the comparer orders lowest.
 */
using System.Collections.Generic;

namespace Common.Locations.Managers.PathSearcher.Astar
{
	/// <summary>
	/// AStar's open list: a binary heap whose Pop gives the item the comparer orders first.
	/// </summary>
	public class PriorityQueueB<T>
	{
		private readonly List<T> _heap = new List<T>();
		private readonly IComparer<T> _comparer;

		public PriorityQueueB(IComparer<T> comparer)
		{
			_comparer = comparer;
		}

		public int Count
		{
			get { return _heap.Count; }
		}

		public void Clear()
		{
			_heap.Clear();
		}

		public void Push(T item)
		{
			_heap.Add(item);
			int index = _heap.Count - 1;
			// The new item is sifted up, swapping with its parent while it compares strictly
			// lower. Equal items stop the climb.
			while (index > 0)
			{
				int parent = (index - 1) / 2;
				if (_comparer.Compare(_heap[index], _heap[parent]) >= 0)
					break;
				Swap(index, parent);
				index = parent;
			}
		}

		public T Pop()
		{
			// Pop requires a non-empty queue, since it reads index 0 first.
			T result = _heap[0];
			int last = _heap.Count - 1;
			// The last item fills the root and sinks toward its lower child. With one item the
			// list empties, and the loop breaks at once because left (1) is not below Count (0).
			_heap[0] = _heap[last];
			_heap.RemoveAt(last);
			int index = 0;
			while (true)
			{
				int smallest = index;
				int left = index * 2 + 1;
				int right = left + 1;
				if (left < _heap.Count && _comparer.Compare(_heap[left], _heap[smallest]) < 0)
					smallest = left;
				if (right < _heap.Count && _comparer.Compare(_heap[right], _heap[smallest]) < 0)
					smallest = right;
				if (smallest == index)
					break;
				Swap(index, smallest);
				index = smallest;
			}
			return result;
		}

		private void Swap(int a, int b)
		{
			T item = _heap[a];
			_heap[a] = _heap[b];
			_heap[b] = item;
		}
	}
}
