/*
 * Carries a single flag saying whether the base is under attack.
 */
namespace Net {
	public class BaseUnderAttackSummary {
		public bool isUnderAttack;
	}
}
