/*
 * Wraps the owned spells summary.
 */
using Net.Summary;

namespace Net.Summary {
	public class SpellSummary {
		public SpellOwnedSummary owned;
	}
}
