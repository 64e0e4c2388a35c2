/*
 * Holds one object id for a building cancel message.
 */
namespace Net.Summary
{
	public class BuildingCancelSummary
	{
		public int objectId;
	}
}
