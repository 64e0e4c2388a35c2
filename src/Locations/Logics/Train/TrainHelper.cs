/*
 * Static helpers for train queues. They sort element summaries by queuePosition and buildings by
 * Id in place with quicksort, and Merge folds a second list of summaries into a main list ordered
 * by queuePosition.
 */
namespace Locations.Logics.Train
{
	using System.Collections.Generic;

	using Common.Data;


	public class TrainHelper
	{

		/// <summary>
		/// Hoare-style quicksort on inclusive bounds, pivoting on the middle element; unlike
		/// SortById there is no guard, so the caller must pass valid indices.
		/// </summary>
		public static void Sort(List<TrainElementSummary> array, int left, int right)
		{
			int i = left, j = right;
			TrainElementSummary pivot = array[(left + right) >> 1];

			do
			{
				while (array[i].queuePosition < pivot.queuePosition)
				{
					i++;
				}
				while (array[j].queuePosition > pivot.queuePosition)
				{
					j--;
				}

				if (i <= j)
				{
					var buf = array[i];
					array[i] = array[j];
					array[j] = buf;
					i++;
					j--;
				}
			} while (i < j);

			if (left < j)
			{
				Sort(array, left, j);
			}
			if (i < right)
			{
				Sort(array, i, right);
			}
		}

		/// <summary>
		/// Equal queuePositions add their quantities into the main entry; other items are inserted
		/// before the first larger position. The search resumes from the last insertion index, so
		/// the list being added should be in ascending order. For example, main [1,3] plus add
		/// [2,3] inserts 2 at index 1 and sums the quantities for 3.
		/// </summary>
		public static void Merge(List<TrainElementSummary> main, List<TrainElementSummary> add)
		{
			int len = add.Count;
			TrainElementSummary current;
			int lastIndex = 0;
			for (int i = 0; i < len; i++)
			{
				current = add[i];
				int currentIndex = IndexOf(current.queuePosition, main);
				if (currentIndex >= 0)
				{
					main[currentIndex].quantity += current.quantity;
				}
				else
				{
					lastIndex = MergeIndex(lastIndex, main, current);
					if (lastIndex == main.Count)
					{
						main.Add(current);
					}
					else
					{
						main.Insert(lastIndex, current);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first index at or after lastIndex whose position is larger than current's,
		/// or main.Count to append.
		/// </summary>
		private static int MergeIndex(int lastIndex, List<TrainElementSummary> main, TrainElementSummary current)
		{
			int count = main.Count;
			for (; lastIndex <= count; lastIndex++)
			{
				if (lastIndex >= main.Count)
				{
					return lastIndex;
				}
				if (current.queuePosition < main[lastIndex].queuePosition)
				{
					return lastIndex;
				}
			}
			return lastIndex;
		}

		/// <summary>
		/// Linear search that returns -1 when no entry has the position.
		/// </summary>
		private static int IndexOf(int value, List<TrainElementSummary> list)
		{
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				if (list[i].queuePosition == value)
				{
					return i;
				}
			}
			return -1;
		}

		public static void SortById(List<LocationBuilding> array)
		{
			// Null and single-item lists need no sorting and also avoid an invalid right bound.
			if (array == null || array.Count <= 1)
				return;
			InternalSortById(array, 0, array.Count - 1);
		}

		private static void InternalSortById(List<LocationBuilding> array, int left, int right)
		{
			int i = left, j = right;
			LocationBuilding pivot = array[(left + right) >> 1];

			do
			{
				while (array[i].Id < pivot.Id)
				{
					i++;
				}
				while (array[j].Id > pivot.Id)
				{
					j--;
				}

				if (i <= j)
				{
					var buf = array[i];
					array[i] = array[j];
					array[j] = buf;
					i++;
					j--;
				}
			} while (i < j);

			if (left < j)
			{
				InternalSortById(array, left, j);
			}
			if (i < right)
			{
				InternalSortById(array, i, right);
			}
		}
	}
}
