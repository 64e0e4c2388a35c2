/*
 * Lists units donated to a building by a named user.
 */
using Common.Data;

namespace Net.Summary
{
	public class UnitAddDonateSummary
	{
		public int buildingId;

		public string userName;

		public IdLevelQuantity[] units;
	}
}
