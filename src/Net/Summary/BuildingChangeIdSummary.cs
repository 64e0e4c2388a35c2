/*
 * Assigns an object a building id and a level.
 */
namespace Net.Summary
{
	public class BuildingChangeIdSummary
	{
		public int ObjectId;

		public int BuildingId;

		public int Level;
	}
}
