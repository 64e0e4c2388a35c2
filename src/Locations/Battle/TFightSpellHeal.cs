/*
 * Healing spell: on each application step it queues one damage entry with the spell as both source
 * and target, and the damage factory decides the effect.
 */
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightSpellHeal: TFightSpell {
		public TFightSpellHeal(TFightActors fightActors, FightActionRecord fightSpellInfo, TFightContext AFightInfo): base(fightActors, fightSpellInfo, AFightInfo) {
		}
		
		public override void AddDamage() {
			base.AddDamage();
			if (NeedApplyNow) {
				_fightActors.Damages.AddDamage(DamageFactory.Instantiate(this, this, FFightInfo, _fightActors));
			}
		}
	}
}
