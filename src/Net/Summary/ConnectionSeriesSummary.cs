/*
 * Holds the current series day and whether its reward was claimed.
 */
namespace Net.Summary {
	public class ConnectionSeriesSummary {
		public int day;
		public bool rewardClaimed;
	}
}
