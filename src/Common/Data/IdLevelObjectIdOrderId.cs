/*
 * Plain record of an object id, order id, id and level.
 */
namespace Common.Data
{
	public class IdLevelObjectIdOrderId
	{
		public int objectId;

		public int orderId;

		public int id;

		public int level;
	}
}
