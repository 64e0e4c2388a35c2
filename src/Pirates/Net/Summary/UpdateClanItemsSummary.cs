/*
 * Describes a clan item update with an ignore flag and the item entries.
 */
using Common.Data;

namespace Pirates.Net.Summary {
	public class UpdateClanItemsSummary {
		public bool ignore;
		public ItemLevelCount[] items;
	}
}
