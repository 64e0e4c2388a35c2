/*
 * Plain record tying a building id, unit id and quantity together.
 */
namespace Common.Data
{
	public class BuildingUnitQuantity
	{
		public int buildingId;

		public int unitId;

		public int quantity;
	}
}
