/*
 * Plain record of an object id, an id and a level.
 */
namespace Common.Data
{
	public class ObjectIdItemIdLevel
	{
		public int objectId;

		public int id;

		public int level;
	}
}
