/*
 * Plain record of an object id, an id and a count.
 */
namespace Common.Data
{
	public class ObjectUnitLevelQuantity
	{
		public int objectId;

		public int id;

		public int count;
	}
}
