/*
 * Splits owned spells into producing and available id, level and count arrays.
 */
using Common.Data;

namespace Net.Summary {
	public class SpellOwnedSummary {
		public IdLevelCount[] producing;
		public IdLevelCount[] available;
	}
}
