/*
 * Freeze spell: on each application step it freezes every visible defense unit and defense
 * building that passes the range check against the action range. On a defense building, Freeze
 * sets a flag that blocks AttackAvailable and skips one timer decrement in the next
 * BeforeStepActions, which then clears the flag.
 */
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightSpellFreeze: TFightSpell {
		public TFightSpellFreeze(TFightActors fightActors, FightActionRecord fightSpellInfo, TFightContext AFightInfo): base(fightActors, fightSpellInfo, AFightInfo) {
		}

		public override void ApplyStepBoosts() {
			base.ApplyStepBoosts();
			if (NeedApplyNow) {
				TFightUnits units = _fightActors.DefenseUnits;
				foreach (TFightUnitBase unit in units) {
					if (unit == null || unit.Invisible) {
						continue;
					}
					if (!CheckDist(unit, SpellAction.range))
						continue; 
					unit.Freeze();
				}
				TFightBuildings buildings = _fightActors.DefenseBuildings;
				foreach (TFightBuildingBase building in buildings) {
					if (building == null || building.IsInvisible) {
						continue;
					}
					if (!CheckDist(building, SpellAction.range))
						continue;
					building.Freeze();
				}
			}
		}
	}
}
