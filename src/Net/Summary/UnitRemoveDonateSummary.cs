/*
 * Lists the donated units that were removed, per building.
 */
using Common.Data;

namespace Net.Summary
{
	public class UnitRemoveDonateSummary
	{
		public BuildingUnitQuantity[] units;
	}
}
