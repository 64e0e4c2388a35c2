/*
 * Orders items such as march slots by SortLevel, then by the trainPosition of the unit record
 * found under each SortId, then by SortId itself.
 */
using System.Collections.Generic;
using Pirates.Records;

namespace Map
{
	public class ComparerTrainPosition<T> : IComparer<T> where T : IUnitComparer
	{
		private readonly UnitRecordMap _recordMap;

		public ComparerTrainPosition(UnitRecordMap recordMap)
		{
			_recordMap = recordMap;
		}

		#region IComparer<T> Members

		public int Compare(T left, T right)
		{
			if (left.SortLevel > right.SortLevel) return 1;
			if (left.SortLevel < right.SortLevel) return -1;
			// Reached only for equal SortLevel; both ids must have records in the map, because the
			// result of GetById is read directly.
			if (_recordMap.GetById(left.SortId).trainPosition > _recordMap.GetById(right.SortId).trainPosition) return 1;
			if (_recordMap.GetById(left.SortId).trainPosition < _recordMap.GetById(right.SortId).trainPosition) return -1;
			if (left.SortId > right.SortId) return 1;
			if (left.SortId < right.SortId) return -1;

			return 0;
		}

		#endregion
	}
}
