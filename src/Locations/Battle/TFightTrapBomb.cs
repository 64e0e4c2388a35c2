/*
 * Bomb trap whose damage equals its level's damage value; when the countdown hits 0 it queues one
 * damage entry from the bomb against the unit that triggered it.
 */
using Locations.Battle;
using Pirates.Types;
using Locations.PathSearchers;
using Pirates.Records;

namespace Locations.Battle
{
	public class TFightTrapBomb: TFightTrap
	{
		public TFightTrapBomb(FightBuildingInfo baseBuilding, TFightActors fightActors, TFightContext fightInfo):
			base(baseBuilding, fightActors, fightInfo)
		{
		}
		
		protected override double GetDamage() {
			return FInfoLevel.damage;
		}
		
		public override void AddDamage() {
			//урон не на первом шаге    
			if (FStepsToDamage == 0) {            
				FFightActors.Damages.AddDamage(DamagesFactory.Instantiate(this, FDamageInitiator, FFightInfo, FFightActors));
			}
		}
	}
}
