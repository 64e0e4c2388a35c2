/*
 * Reports a hero's level, name and unit, plus experience, hp and energy together with their
 * changes.
 */
namespace Net.Summary {
	public class HeroReportData {
		public int level;
		public string name;
		public int unitId;
		public long experience;
		public long expChange;
		public float hp;
		public float hpChange;
		public int energy;
		public int energyChange;
	}
}
