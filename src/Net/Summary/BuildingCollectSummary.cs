/*
 * Object id paired with the resource count collected from that building.
 */
namespace Net.Summary
{
	public class BuildingCollectSummary
	{
		public int ObjectId;

		public int ResourceCount;
	}
}
