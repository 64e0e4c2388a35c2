/*
 * Holds a clan's event place and its number of wins.
 */
namespace Net.Summary {
	public class TopClanEventWinSummary {
		public int place;
		public int wins;
	}
}
