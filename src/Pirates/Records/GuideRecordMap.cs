/*
 * Keeps guide records sorted by orderId and indexed by id. Parse sorts the passed array in place,
 * so the caller's array is reordered, and then fills the id map.
 */
namespace Pirates.Records
{
	using System;
	using System.Collections.Generic;
	
	public class GuideRecordMap
	{
		private readonly Dictionary<int, GuideRecord> _map = new Dictionary<int, GuideRecord>();
		private GuideRecord[] _collection = new GuideRecord[0];
		public GuideRecord[] Collection { get { return _collection; } }

		public void Parse(GuideRecord[] collection)
		{
			_map.Clear();
			// A null input empties the id map while Collection keeps its previous array, which
			// starts empty.
			if (collection != null)
			{
				_collection = collection;
				Array.Sort(_collection, GuideComparer.Default);
				foreach (var record in collection)
				{
					_map[record.id] = record;
				}
			}
		}
		
		public GuideRecord Get(int id)
		{
			GuideRecord result;
			_map.TryGetValue(id, out result);
			return result;
		}

		private sealed class GuideComparer : IComparer<GuideRecord>
		{
			public static readonly GuideComparer Default = new GuideComparer();
			public int Compare(GuideRecord x, GuideRecord y)
			{
				// Array.Sort is not stable, so records with equal orderId may come out in any
				// order.
				return x.orderId.CompareTo(y.orderId);
			}
		}
	}
}
