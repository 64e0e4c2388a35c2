/*
 * Lists updated items for an owner id, along with an ignore flag.
 */
using Common.Data;

namespace Net.Summary.Items
{
	public class UpdateItemsSummary
	{
		public int ownerId;

		public bool ignore;

		public ItemLevelCount[] items;
	}
}
