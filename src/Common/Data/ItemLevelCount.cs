/*
 * Item entries carrying an id, level and count, where level defaults to 1 unless it is given.
 * Extension helpers query, decrement, remove and deep-copy such entries in sequences and arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Data
{
	[Serializable]
	public class ItemLevelCount : ItemCount, IComparable<ItemLevelCount>
	{
		public int level;

		public ItemLevelCount ()
		{ 
			level = 1;
		}

		public ItemLevelCount (int id, int count)
		{ 
			this.id = id;
			this.level = 1;
			this.count = count;
		}

		public ItemLevelCount (int id, int level, int count)
		{ 
			this.id = id;
			this.level = level;
			this.count = count;
		}

		public static ItemLevelCountComparer DefaultComparer = new ItemLevelCountComparer ();

		public class ItemLevelCountComparer : Comparer<ItemLevelCount>
		{
			/// <summary>
			/// Uses only the id difference, so ids 5 and 3 give 2.
			/// </summary>
			public override int Compare (ItemLevelCount x, ItemLevelCount y)
			{

				int dif = x.id - y.id;

				return dif;
			}
		}

		public ItemLevelCount Copy ()
		{ 
			return new ItemLevelCount (id, level, count);
		}

		/// <summary>
		/// Orders by id, then level, then count, so (4,2,1) sorts before (4,3,0).
		/// </summary>
		public int CompareTo (ItemLevelCount other)
		{ 
			if (this.id > other.id) {
				return 1;
			} else if (this.id < other.id) {
				return -1;
			} else {
				if (this.level > other.level) {
					return 1;
				} else if (level < other.level) {
					return -1;
				} else {
					if (this.count > other.count) {
						return 1;
					} else if (this.count < other.count) {
						return -1;
					} else {
						return 0;
					}
				}
			}
		}

		public override string ToString ()
		{ 
			return string.Format ("[ItemLevelCount] {0} {1} {2}", id, level, count);
		}

		/// <summary>
		/// Matches on id and level only; count is ignored, and null gives false.
		/// </summary>
		public bool Equals (ItemLevelCount item)
		{ 
			if (item == null) {
				return false;
			}

			return (item.id == id && item.level == level);
		}
	}

	public static class ItemLevelCountHelper
	{
		/// <summary>
		/// True for null, for an empty sequence, or when no count is positive.
		/// </summary>
		public static bool IsEmpty (this IEnumerable<ItemLevelCount> collection)
		{
			if (collection == null)
			{
                return true;
			}

			return collection.All(s => s.count <= 0);
		}

		/// <summary>
		/// Returns the count of the first entry matching id and level, or 0 if there is none or the
		/// sequence is null.
		/// </summary>
		public static int Count (this IEnumerable<ItemLevelCount> collection, int id, int level)
		{ 
			if (collection == null) {
				return 0;
			}

			ItemLevelCount item = collection.FirstOrDefault (s => s.id == id && s.level == level);

			if (item != null)
			{ 
				return item.count;
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Changes the first match in place without clamping, so count 1 minus 3 gives -2; with no
		/// match nothing changes.
		/// </summary>
		public static void DeleteCount (this IEnumerable<ItemLevelCount> collection, int id, int level, int count = 1)
		{ 
			ItemLevelCount item = collection.FirstOrDefault (s => s.id == id && s.level == level);

			if (item != null) {
				item.count -= count;
			}
		}

		/// <summary>
		/// Id is used as an array index, and out-of-range values do nothing. Otherwise later items
		/// shift down and the array shrinks, so length 4 with index 1 gives length 3.
		/// </summary>
		public static void DeleteAt (ref ItemLevelCount[] collection, int id)
		{ 
			int length = collection.Length;

			if (id < 0 || id >= length) {
				return;
			}

			if (id < (length - 1)) {
				Array.Copy (collection, id + 1, collection, id, length - id - 1);
			}

			Array.Resize (ref collection, length - 1);
		}

		/// <summary>
		/// Clones each element, so the copy shares no entries with the source; null returns null.
		/// </summary>
		public static ItemLevelCount[] Copy (this ItemLevelCount[] collection)
		{ 
			if (collection == null) {
				return null;
			}

			ItemLevelCount[] result = new ItemLevelCount[collection.Length];

			for (int i = 0; i < collection.Length; i++) {
				result [i] = collection [i].Copy ();
			}

			return result;
		}
	}

	public static class ItemCountHelper
	{ 
		public static ItemCount[] Copy (this ItemCount[] collection)
		{ 
			ItemCount[] result = new ItemCount[collection.Length];

			for (int i = 0; i < collection.Length; i++) {
				result [i] = collection [i].Copy ();
			}

			return result;
		}
	}
}
