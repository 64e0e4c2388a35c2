/*
 * Wraps an array of clan search results.
 */
using Net.Summary;

namespace Net.Summary {
	public class SearchClanListSummary {
		public SearchClanSummary[] items;
	}
}
