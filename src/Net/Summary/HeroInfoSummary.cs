/*
 * Holds a hero's state: hp, energy, experience, level, inventory size, active preset, name and
 * ids.
 */
namespace Net.Summary {
	public class HeroInfoSummary {
		public float hp;
		public float energy;
		public long experience;
		public int level;
		public int inventorySize;
		public int activePreset;
		public string name;
		public int unitId;
		public int buildingId;
	}
}
