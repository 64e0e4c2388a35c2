/*
 * Wraps an array of competition summaries.
 */
using Net.Summary;

namespace Net.Summary {
	public class CompetitionsSummary {
		public CompetitionSummary[] items;
	}
}
