/*
 * Describes a shop of a given type whose items each have a label, an index and an id.
 */
using Net;
using Net.Summary;

namespace Net.Summary {
	public class ShopSummary {
		public int type;
		public ShopItem[] items;
	}

	public class ShopItem {
		public string label;
		public int index;
		public int id;
	}
}
