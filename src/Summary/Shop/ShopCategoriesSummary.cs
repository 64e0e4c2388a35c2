/*
 * Wraps the list of shop categories.
 */
using Net;
using Records;

namespace Summary.Shop {
	public class ShopCategoriesSummary {
		public ShopCategory[] list;
	}
}
