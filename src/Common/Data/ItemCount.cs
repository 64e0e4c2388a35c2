/*
 * Serializable id and count pair that can copy itself and sorts ascending by id.
 */
using System;

namespace Common.Data
{
	[Serializable]
	public class ItemCount : IComparable<ItemCount>
	{
		public int id;

		public int count;

		public ItemCount ()
		{}

		public ItemCount (int id)
		{ 
			this.id = id;
		}

		public ItemCount (int id, int count)
		{ 
			this.id = id;
			this.count = count;
		}

		public ItemCount Copy ()
		{ 
			return new ItemCount (id, count);
		}

		/// <summary>
		/// Count is ignored; only the ids decide the order.
		/// </summary>
		public int CompareTo (ItemCount other)
		{ 
			if (this.id > other.id) {
				return 1;
			} else if (this.id < other.id) {
				return -1;
			} else {
				return 0;
			}
		}
	}
}
