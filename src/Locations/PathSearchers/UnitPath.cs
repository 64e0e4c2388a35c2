/*
 * Doubly linked list of path points whose nodes come from, and go back to, a shared
 * UnitPathEntriesHolder pool. Count, head and tail are updated together on every add and remove.
 * Entries can be added at either end. Remove and Clear return nodes to the pool, while Pop
 * detaches the head and hands it to the caller. Path, ToArray and ToList copy the coordinates from
 * front to back.
 */
using System.Collections.Generic;
using MVC;

namespace Locations.PathSearchers
{
	public class UnitPath
	{
		private int _count;
		private UnitPathEntry _startEntry;
		private UnitPathEntry _endEntry;
	    private readonly UnitPathEntriesHolder _entriesHolder;

	    public UnitPath(UnitPathEntriesHolder entriesHolder)
	    {
            _entriesHolder = entriesHolder;
	    }

	    public int Count{ get { return _count; } }
		public UnitPathEntry First{ get { return _startEntry; } }
		public UnitPathEntry Last{ get { return _endEntry; } }

		public Point Coords
		{
			get
			{
				Assert.IsTrue(_count > 0, "Empty unit path");
				return new Point(_startEntry.X, _startEntry.Y);
			}
		}

		public Point[] Path
		{
			get
			{
				Point[] path = new Point[_count];

				int i = 0;
				var entry = _startEntry;
				while (entry != null)
				{
					path[i] = entry.Coords;
					entry = entry.Next;
					i++;
				}

				return path;
			}
		}

		/// <summary>
		/// For the first entry, head and tail both point to it; its links are already null from
		/// GetEntry and SetUp.
		/// </summary>
		private void AddEntry(UnitPathEntry entry, bool fromBegining)
		{
			if (_count == 0)
			{
				_startEntry = entry;
				_endEntry = entry;
			}
			else
			{
				if (fromBegining)
				{
					entry.Next = _startEntry;
					_startEntry.Prev = entry;
					_startEntry = entry;
				}
				else
				{
					_endEntry.Next = entry;
					entry.Prev = _endEntry;
					_endEntry = _endEntry.Next;
					_endEntry.Next = null;
				}
			}
			_count++;
		}

		/// <summary>
		/// SetUp clears both links, so a pooled entry brings no stale neighbours.
		/// </summary>
		public void AddEntry(int x, int y, byte direction, bool fromBeginning)
		{
			var entry = _entriesHolder.GetEntry();
			entry.SetUp(x, y, direction);
		    AddEntry(entry, fromBeginning);
		}
		
		public  void AddEntry(int x, int y, byte direction)
		{
			AddEntry(x, y, direction, false);
		}

		public void AddEntry(Point coords, byte direction, bool fromBeginning)
		{
			AddEntry(coords.x, coords.y, direction, fromBeginning);
		}
		
		public  void AddEntry(Point coords, byte direction)
		{
			AddEntry(coords.x, coords.y, direction);
		}

		/// <summary>
		/// The entry must belong to this list; a middle entry is unlinked through both of its
		/// neighbours before going back to the pool.
		/// </summary>
		public void Remove(UnitPathEntry entry)
		{
			if (entry == _startEntry || entry == _endEntry)
			{
				if (_count == 1)
				{
					_startEntry = null;
					_endEntry = null;
				}
				else if (entry == _startEntry)
				{
					_startEntry = _startEntry.Next;
					_startEntry.Prev = null;
				}
				else
				{
					_endEntry = _endEntry.Prev;
					_endEntry.Next = null;
				}
			}
			else
			{
				entry.Next.Prev = entry.Prev;
				entry.Prev.Next = entry.Next;
			}
            _entriesHolder.Dispose(entry);
			_count--;
		}

		/// <summary>
		/// Requires a non-empty path. The popped entry goes to the caller, not back to the pool,
		/// and emptying the list sets the tail to null.
		/// </summary>
		public UnitPathEntry Pop()
		{
			var entry = _startEntry;
			_startEntry = _startEntry.Next;
			entry.Next = null;
			_count--;

			if (_count == 0)
				_endEntry = _startEntry;
			else
				_startEntry.Prev = null;

			return entry;
		}

		public void Clear()
		{
			// Hands the whole chain back to the pool in one splice; entries still referenced
			// elsewhere will be reused.
			_entriesHolder.DisposeAll(_startEntry);
			_count = 0;
			_startEntry = null;
			_endEntry = null;
		}

		/// <summary>
		/// The sum of entry hashes does not depend on order, so the same points in another order
		/// give the same value.
		/// </summary>
		public int Hash()
		{
			int result = 0;
			for (UnitPathEntry entry = _startEntry; entry != null; entry = entry.Next)
				result += entry.Hash();
			return result;
		}

		public List<Point> ToList(List<Point> result = null)
		{
			List<Point> pathPoints = result ?? new List<Point>(Count);
			for (UnitPathEntry entry = First; entry != null; entry = entry.Next)
				pathPoints.Add(entry.Coords);
			return pathPoints;
		}

		/// <summary>
		/// Each point comes from PointF.Pop and is filled by CopyFrom from the entry's coordinates.
		/// </summary>
		public List<PointF> ToList(List<PointF> result = null)
		{
			List<PointF> pathPoints = result ?? new List<PointF>(Count);
			for (UnitPathEntry entry = First; entry != null; entry = entry.Next)
				pathPoints.Add(PointF.Pop().CopyFrom(entry.Coords));
			return pathPoints;
		}

		public Point[] ToArray(Point[] result = null)
		{
			// The given array is reused only when its length equals Count; otherwise a new one is
			// allocated.
			Point[] pathPoints = result == null || result.Length != Count ? new Point[Count] : result;
			int i = 0;
			for (UnitPathEntry entry = First; entry != null; entry = entry.Next)
			{
				pathPoints[i] = entry.Coords;
				i++;
			}
			return pathPoints;
		}
	}
}
