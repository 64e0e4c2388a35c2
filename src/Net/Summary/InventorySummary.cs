/*
 * Splits the inventory into plain items, crafting counts, composite entries and equipment slots.
 */
using Common.Data;

namespace Net.Summary {
	public class InventorySummary {
		public IdLevelObjectId[] inventory;

		public IdLevelCount[] crafting;

		public CompositeSummary[] composite;

		public EquipmentSummary[] equipment;
	}
}
