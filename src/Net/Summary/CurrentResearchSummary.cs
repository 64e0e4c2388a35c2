/*
 * Names the item under research and its remaining time.
 */
namespace Net.Summary {
	public class CurrentResearchSummary {
		public int itemId;
		public int remainingTime;
	}
}
