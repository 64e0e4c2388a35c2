/*
 * Wraps an array of building moves, one entry per moved building.
 */
using Locations.Data;

namespace Net.Summary
{
	public class BuildingsMoveSummary
	{
		public BuildingMove[] list;
	}
}
