/*
 * Bucket queue for path searching: Queue[d] holds a singly linked list of squares at weight d,
 * built from nodes taken from a CellsQueueEntriesHolder. MoveNext walks the current bucket and
 * then moves to the next higher non-empty bucket, so squares come out in ascending weight.
 * Initialize resets only the read position, while Dispose also returns every bucket's nodes to the
 * holder and empties the buckets.
 */
using System.Collections.Generic;
using Locations;

namespace Locations
{
    namespace PathSearchers
    {
        public class CellsQueue
        {
            private const int MAX_PATH_LENGTH = 100;
            private const int MAX_PATH_WEIGHT = 700;

            public int CurrPos;
            public CellsQueueEntry CurrEntry;
            public CellsQueueEntry[] Queue;
            private readonly CellsQueueEntriesHolder _entriesHolder;

            public CellsQueue(CellsQueueEntriesHolder holder)
            {
                // There is one bucket per weight, so the dist passed to AddEntry must lie from 0
                // to 699.
                Queue = new CellsQueueEntry[MAX_PATH_WEIGHT];
                _entriesHolder = holder;
                Initialize();
            }

            public void Initialize()
            {
                // -1 means reading has not started, so the first MoveNext scans from bucket 0.
                CurrPos = -1;
                CurrEntry = null;
            }

            public void Dispose()
            {
                CurrPos = -1;
                CurrEntry = null;
                for (int index = 0; index < Queue.Length; index++)
                {
                    _entriesHolder.DisposeAll(Queue[index]);
                    Queue[index] = null;
                }
            }

            public void AddEntry(int dist, int x, int y)
            {
                CellsQueueEntry entry = _entriesHolder.GetEntry();
                // Adding to any bucket other than the one being read pushes the entry at that
                // bucket's head; a bucket below CurrPos is never read again.
                if (CurrPos != dist)
                {
                    entry.SetUp(x, y, Queue[dist]);
                    Queue[dist] = entry;
                }
                else
                {
                    // Inserting right after CurrEntry lets MoveNext reach the new square next
                    // without breaking the walk of the current bucket.
                    entry.SetUp(x, y, CurrEntry.Next);
                    CurrEntry.Next = entry;
                }
            }

            public void AddEntry(int dist, Point point)
            {
                AddEntry(dist, point.x, point.y);
            }

            public bool MoveNext()
            {
                if ((CurrEntry != null) && (CurrEntry.Next != null))
                {
                    CurrEntry = CurrEntry.Next;
                    return true;
                }
                return MoveToNextDist();
            }

            /// <summary>
            /// Если на текущей дистанции больше нет клеток, то выбираем следующую наименьшую
            /// </summary>
            public bool MoveToNextDist()
            {
                do 
                {
                    // Reading never unlinks nodes, so buckets keep their entries until Dispose.
                    CurrPos++;
                }
                while (((CurrPos < MAX_PATH_WEIGHT) && (Queue[CurrPos] == null)));

                if (CurrPos < MAX_PATH_WEIGHT)
                {
                    CurrEntry = Queue[CurrPos];
                    return true;
                }
                // CurrPos is left at MAX_PATH_WEIGHT, so later calls also return false.
                return false;
            }
        }
    }
}
