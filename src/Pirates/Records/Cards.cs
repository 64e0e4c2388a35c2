/*
 * Card definitions with per-level rating and experience data, indexed by id. CardsRecordMap.Parse
 * keeps the array and fills an id map, creating that map on the first call; GetItemById reads the
 * map and returns null for unknown ids.
 */
namespace Pirates.Records
{
	using UnityEngine;
	using global::Utilities;
	
	public class CardLevelRecord
	{
		public int ratingPoints;
		public int experience;
	};

	public class CardRecord
	{
		public int id;
		public string name;
		public string description;
		public string prefab;
		public string icon;
		public CardLevelRecord[] levels;

		public CardLevelRecord GetLevel(int level)
		{
			// A negative level yields a fresh record with zero rating and experience rather than
			// null.
			if (level < 0)
				return new CardLevelRecord
				       {
					       ratingPoints = 0,
					       experience = 0
				       };
			if(levels == null || levels.Length == 0)
				return null;
			// Levels past the end fall back to the first entry: with 3 levels, level 5 returns
			// levels[0].
			return levels.Length > level ? levels[level] : levels[0];
		}

		/// <summary>
		/// Highest valid index: 3 levels give 2, no array gives 0 and an empty array gives -1.
		/// </summary>
		public int MaxLevel { get { return levels == null ? 0 : levels.Length - 1; } }
	}

	public class CardsByLevel
	{
		public int[] cards;
	}

	public class CardsRecordMap
	{
		private CardRecord[] _collection;
		private IntDictionary<CardRecord> _map;
		
		public CardsRecordMap () {}
		
		public CardRecord[] Collection {get {return _collection;}}

		/// <summary>
		/// Needs Parse to have run, because _map is created there.
		/// </summary>
		public CardRecord GetItemById(int id)
		{
		    CardRecord record;
		    _map.TryGetValue(id, out record);
		    return record;
		}
		
		public void Parse(CardRecord[] data)
		{
			_collection = data;

			// The existing map is not cleared, so ids from an earlier Parse that are absent from
			// the new data stay reachable.
			if (_map == null)
			{
				_map = new IntDictionary<CardRecord>(data.Length);
			}
			else
			{
				_map.ExpandCapacity(data.Length);
			}

			foreach (var ship in data)
			{
				_map[ship.id] = ship;
			}

		}
		
		public void Dispose()
		{
			_collection = null;
			_map.Clear();
		}
	}
}
