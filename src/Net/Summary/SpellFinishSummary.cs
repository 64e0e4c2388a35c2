/*
 * Lists the spell quantities finished at one object.
 */
using Common.Data;

namespace Net.Summary {
	public class SpellFinishSummary {
		public int objectId;
		public ItemQuantity[] spells;
	}
}
