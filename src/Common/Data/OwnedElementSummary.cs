/*
 * Plain record of a building id, element id and quantity.
 */
namespace Common.Data
{
	public class OwnedElementSummary
	{
		public int buildingId;

		public int elementId;

		public int quantity;
	}
}
