/*
 * Wraps an array of map action reports.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class MapActionsReportsSummary {
		public MapActionReportSummary[] items;
	}
}
