/*
 * Serializable item count that adds a maximum count; constructors leave any field they don't set
 * at zero.
 */
using System;

namespace Common.Data
{
	[Serializable]
	public class ItemMaxCount : ItemCount
	{
		public int maxCount;

		public ItemMaxCount ()
		{}

		public ItemMaxCount (int id)
		{ 
			this.id = id;
		}

		public ItemMaxCount (int id, int count)
		{ 
			this.id = id;
			this.count = count;
		}

		public ItemMaxCount (int id, int count, int maxCount)
		{ 
			this.id = id;
			this.count = count;
			this.maxCount = maxCount;
		}
	}
}
