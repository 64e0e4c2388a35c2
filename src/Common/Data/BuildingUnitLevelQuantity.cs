/*
 * Plain record that adds a building id to an inherited id, level and quantity.
 */
namespace Common.Data
{
	public class BuildingUnitLevelQuantity : IdLevelQuantity
	{
		public int buildingId;
	}
}
