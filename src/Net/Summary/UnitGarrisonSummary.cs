/*
 * Describes one garrison entry: building, order, unit, level and count.
 */
using Common.Data;

namespace Net.Summary
{
	public class UnitGarrisonSummary
	{
		public int buildingId;

		public int orderId;

		public int unitId;

		public int level;

		public int count;
	}
}
