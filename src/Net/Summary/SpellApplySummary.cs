/*
 * Records a spell applied to an object, with its remaining time.
 */
namespace Net.Summary {
	public class SpellApplySummary {
		public int objectId;
		public int spellId;
		public int remainingTime;
	}
}
