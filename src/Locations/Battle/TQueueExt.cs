/*
 * Circular buffer of reference items that can be filled at either end and is read from the front.
 * FTail marks the front item and FHead the next free slot at the back. Both wrap modulo the array
 * length, and when they are equal the queue is empty or full depending on Count. Storage is
 * created with 4 slots on the first enqueue and doubles each time it is full, and resizing keeps
 * the items in order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Locations.Battle
{
    public class TQueueExt<T> : IEnumerable<T> where T : class
    {
        int FHead;

        int FTail;

        int FCount;

        T[] FItems;

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count { get { return FCount; } }

        int ItemsLength
        {
            get { return FItems == null ? 0 : FItems.Length; }
        }

        public TQueueExt()
        {
        }

        void Grow()
        {
            int NewCapacity = ItemsLength * 2;
            // Empty storage starts at 4 slots; a negative result means the doubling overflowed
            // int.
            if (NewCapacity == 0)
			{
                NewCapacity = 4;
			}
            else if (NewCapacity < 0)
			{
                throw new System.OutOfMemoryException();
			}
            SetCapacity(NewCapacity);
        }

        void SetCapacity(int Value)
        {
            int NumHere;
            int NumDiff = Value - ItemsLength;
            if (NumDiff == 0)
                return;
            // Items wrap past the array end when head is before tail, or when head meets tail in a
            // full queue; NumHere counts the items from tail to the array end.
            if (FHead < FTail || (FHead == FTail && Count > 0))
                NumHere = ItemsLength - FTail;
            else
                NumHere = 0;
            if (NumDiff > 0)
            {
                if (FItems == null)
                    FItems = new T[Value];
                else
                    System.Array.Resize(ref FItems, Value);
            }
            if (NumHere > 0)
            {
                // Example: a full queue of 4 with tail 2 grows to 8, so slots 2–3 move to 6–7,
                // slots 2–5 are nulled, tail becomes 6 and head stays 2.
                MoveElements(FItems, FTail, FTail + NumDiff, NumHere);
                if (NumDiff > 0)
                    FinalizeElements(FItems, FTail, NumDiff);
                else if (NumDiff < 0)
                    FinalizeElements(FItems, Count, -NumDiff);
                FTail += NumDiff;
            }
            else if (FTail > 0)
            {
                // Items that don't wrap are shifted down to index 0 and the head follows them, so
                // a shrink that cuts the array end keeps them.
                if (Count > 0)
                {
                    MoveElements(FItems, FTail, 0, Count);
                    FinalizeElements(FItems, FCount, FTail);
                }
                FHead -= FTail;
                FTail = 0;
            }
            // Shrinking resizes only after the moves, because items above the new length would
            // otherwise be cut off.
            if (NumDiff < 0)
            {
                if (FItems == null)
                    FItems = new T[Value];
                else
                    System.Array.Resize(ref FItems, Value);
                if (Value == 0)
                    FHead = 0;
                else
                    FHead = FHead % FItems.Length;
            }
        }

        public void Enqueue(T Value, bool AAtTheEnd)
        {
            if (Count == ItemsLength)
                Grow();
            if (AAtTheEnd)
            {
                FItems[FHead] = Value;
                FHead = (FHead + 1) % ItemsLength;
            }
            else
            {
                // Adding at the front steps the tail back one slot, wrapping from 0 to the last
                // index, so this item is dequeued next.
                FTail = (ItemsLength + FTail - 1) % ItemsLength;
                FItems[FTail] = Value;
            }
            FCount++;
        }

        public void Enqueue(T Value)
        {
            Enqueue(Value, true);
        }

        public T Dequeue()
        {
            if (Count == 0)
                throw new System.Exception();
            T Result = FItems[FTail];
            FItems[FTail] = null;
            FTail = (FTail + 1) % ItemsLength;
            FCount--;
            return Result;
        }

        public T Peek()
        {
            if (Count == 0)
                throw new System.Exception();
            T Result = FItems[FTail];
            return Result;
        }

        public void Clear()
        {
            // Dequeuing each item nulls every used slot before the indices reset.
            while (Count > 0)
            {
                T aObject = Dequeue();
            }
            FHead = 0;
            FTail = 0;
            FCount = 0;
        }

        public void TrimExcess()
        {
            SetCapacity(Count);
        }

        void FinalizeElements(T[] array, int index, int count)
        {
            for (int i = 0; i < count; i++)
                array[index + i] = null;
        }

        void MoveElements(T[] array, int from, int to, int count)
        {
            for (int i = 0; i < count; i++)
                array[to + i] = array[from + i];
        }

        public IEnumerator<T> GetEnumerator()
	    {
			// Reads Count items from the tail with wrap-around; when Count is 0 the array is not
			// touched, and changes made during enumeration are not detected.
			for (int i = 0; i < FCount; i++)
				yield return FItems[(FTail + i) % FItems.Length];
	    }
    }
}
