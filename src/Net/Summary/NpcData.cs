/*
 * Holds NPC stats for a report: id, level, initial hp, damage and hit counts.
 */
namespace Net.Summary {
	public class NpcData {
		public int id;
		public int level;
		public int initialHp;
		public int damage;
		public int normalHits;
		public int criticalHits;
	}
}
