/*
 * Trap that behaves like the bomb trap: it uses the level's damage value and queues one damage
 * entry against the triggering unit when the countdown reaches 0, after the empty base hook runs.
 */
using Locations.Battle;
using Pirates.Types;
using Locations.PathSearchers;
using Pirates.Records;

namespace Locations.Battle
{
	public class TFightTrapWithMaxSize: TFightTrap
	{
		public TFightTrapWithMaxSize(FightBuildingInfo baseBuilding, TFightActors fightActors, TFightContext fightInfo):
			base(baseBuilding, fightActors, fightInfo)
		{
		}

		protected override double GetDamage() {
			return FInfoLevel.damage;
		}

		public override void AddDamage() {
			base.AddDamage();
			//урон не на первом шаге            
			if (FStepsToDamage == 0) {
				FFightActors.Damages.AddDamage(DamagesFactory.Instantiate(this, FDamageInitiator, FFightInfo, FFightActors));
			}
		}
	}
}
