/*
 * Carries an array of item, level and count entries that are being removed.
 */
using Common.Data;

namespace Net {
	public class RemoveItemsSummary {
		public ItemLevelCount[] items;
	}
}
