/*
 * Describes one clan request with detailed receiver info and a time.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClansRequestsItemSummary {
		public ClanRequestDetailedInfo receiver;
		public int time;
	}
}
