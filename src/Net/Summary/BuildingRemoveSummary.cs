/*
 * Holds one object id for a building remove message.
 */
namespace Net.Summary
{
	public class BuildingRemoveSummary
	{
		public int objectId;
	}
}
