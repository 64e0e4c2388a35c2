/*
 * Rage spell: on application steps it boosts every attack unit within the action range. Attack is
 * boosted through the immediate-boost hook using param1, and speed through the step-boost hook
 * using param2. Unlike the freeze spell, it does not skip invisible units.
 */
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightSpellRage: TFightSpell {
		public TFightSpellRage(TFightActors fightActors, FightActionRecord fightSpellInfo, TFightContext AFightInfo): base(fightActors, fightSpellInfo, AFightInfo) {
		}
		
		private int DamageInc() {
			return SpellAction.param1;
		}
		private int SpeedInc() {
			return SpellAction.param2;
		}
		
		private void ApplyBoost(TStatsModifier type, int param) {
			TFightUnits units = _fightActors.AttackUnits;
			foreach (TFightUnitBase unit in units) {
				if (unit == null) {
					continue;
				}
				if (!CheckDist(unit, SpellAction.range)) {
					continue;
				}
				unit.ApplyStatsModifier(type, param);
			}
		}
		public override void ApplyImmediateBoosts() {
			base.ApplyImmediateBoosts();
			if (NeedApplyNow) {
				ApplyBoost(TStatsModifier.smRageAttack, DamageInc());
			}
		}
		public override void ApplyStepBoosts() {
			base.ApplyStepBoosts();
			if (NeedApplyNow) {
				ApplyBoost(TStatsModifier.smRageSpeed, SpeedInc());
			}
		}
	}
}
