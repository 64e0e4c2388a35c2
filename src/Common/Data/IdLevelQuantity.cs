/*
 * Plain record of an id, level and quantity, which BuildingUnitLevelQuantity extends.
 */
namespace Common.Data
{
	public class IdLevelQuantity
	{
		public int id;

		public int level;

		public int quantity;
	}
}
