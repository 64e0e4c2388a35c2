/*
 * Plain record of a unit id, quantity, level and queue position.
 */
namespace Pirates.Records
{
	public class BuildingUnit
	{
		public int id;

		public int quantity;

		public int level;

		public int queuePosition;
	}
}
