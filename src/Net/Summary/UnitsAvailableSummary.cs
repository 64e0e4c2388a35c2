/*
 * Lists available units as id, level and quantity entries.
 */
using Common.Data;

namespace Net.Summary {
	public class UnitsAvailableSummary {
		public IdLevelQuantity[] units;
	}
}
