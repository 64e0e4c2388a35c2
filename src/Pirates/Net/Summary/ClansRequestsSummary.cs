/*
 * Wraps an array of clan request items.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClansRequestsSummary {
		public ClansRequestsItemSummary[] items;
	}
}
