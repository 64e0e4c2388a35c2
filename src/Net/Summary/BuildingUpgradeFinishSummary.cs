/*
 * Holds one object id for a building upgrade-finish message.
 */
namespace Net.Summary
{
	public class BuildingUpgradeFinishSummary
	{
		public int objectId;
	}
}
