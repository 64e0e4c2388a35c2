/*
 * Build data: object id, building id, coordinates and Ownerld.
 */
using Common.Data;

namespace Net.Summary
{
	public class BuildingBuildSummary
	{
		public int ObjectId;
		public int BuildingId;
		public Point Coords;
		public int Ownerld;
	}
}
