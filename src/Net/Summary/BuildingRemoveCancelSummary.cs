/*
 * Holds one object id for a building remove-cancel message.
 */
namespace Net.Summary
{
	public class BuildingRemoveCancelSummary
	{
		public int objectId;
	}
}
