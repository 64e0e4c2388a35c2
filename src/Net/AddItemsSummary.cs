/*
 * Carries an array of item, level and count entries that are being added.
 */
using Common.Data;

namespace Net {
	public class AddItemsSummary {
		public ItemLevelCount[] items;
	}
}
