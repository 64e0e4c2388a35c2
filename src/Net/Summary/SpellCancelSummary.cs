/*
 * Records a spell cancelled on an object, with the quantity and remaining time.
 */
namespace Net.Summary {
	public class SpellCancelSummary {
		public int objectId;
		public int spellId;
		public int quantity;
		public int remainingTime;
	}
}
