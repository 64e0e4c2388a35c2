/*
 * Holds an object id, an order id, an item id, a level and a count.
 */
namespace Net.Summary
{
	public class CompositeSummary
	{
		public int objectId;

		public int orderId;

		public int id;

		public int level;

		public int count;
	}
}
