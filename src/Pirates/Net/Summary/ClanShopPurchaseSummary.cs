/*
 * Describes one clan shop purchase: user id and name, the item, the action type and the time.
 */
using Common.Data;
using Pirates.Types;

namespace Pirates.Net.Summary {
	public class ClanShopPurchaseSummary {
		public int userId;
		public string name;
		public ItemLevelCount item;
		public GameActionType action;
		public int time;
	}
}
