/*
 * Single-target defense that counts the steps on which it holds a target, and adds that count to
 * its state hash.
 */
using Locations.Battle;
using Pirates.Records;

namespace Locations.Battle
{
	public class TFightDefenseSingleTargetIncDmgBuilding: TFightDefenseSingleTargetBuilding {
		private int FAttackOneTargetSteps;
		
		public TFightDefenseSingleTargetIncDmgBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo):
			base(ABuildingInfo, AFightActors, AFightInfo)
		{
			FAttackOneTargetSteps = 0;
		}
		
		public override void OnStepActions() {
			base.OnStepActions();
		    
			// OnStepActions runs before target selection in ActionsPerStep, so this counts the
			// target kept from earlier steps.
			if (TargetAvailable()) {
				FAttackOneTargetSteps += 1;
			}
		}
		
		public override int Hash() {
			return base.Hash() + FAttackOneTargetSteps;
		}
	}
}
