/*
 * Holds clan shop stock as items, plus the list of purchases.
 */
using Common.Data;

namespace Pirates.Net.Summary {
	public class ClanShopSummary {
		public ItemLevelCount[] items;
		public ClanShopPurchaseSummary[] purchases;
	}
}
