/*
 * Records a queued spell creation: spell, queue position, quantity, object and time.
 */
namespace Net.Summary {
	public class SpellCreateSummary {
		public int spellId;
		public int queuePosition;
		public int quantity;
		public int objectId;
		public int remainingTime;
	}
}
