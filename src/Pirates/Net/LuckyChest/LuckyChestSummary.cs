/*
 * Holds the lucky chest's remaining time.
 */
using Common.Data;

namespace Pirates.Net.LuckyChest {
	public class LuckyChestSummary {
		public int remainingTime;
	}
}
