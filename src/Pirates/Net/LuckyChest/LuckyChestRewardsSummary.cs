/*
 * Splits lucky chest rewards into an item array and a unit array.
 */
using Common.Data;

namespace Pirates.Net.LuckyChest {
	public class LuckyChestRewardsSummary {
		public ItemLevelCount[] items;
		public ItemLevelCount[] units;
	}
}
