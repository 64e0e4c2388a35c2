/*
 * Records help given on a request; helpedRequestCount defaults to 1 unless it is set.
 */
namespace Pirates.Net.Summary {
	public class ClanUserHelpedSummary {
		public long requestId;
		public int count;
		public int helperId;
		public int helpedRequestCount = 1;
	}
}
