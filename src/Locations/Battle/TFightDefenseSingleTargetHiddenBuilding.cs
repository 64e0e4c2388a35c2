/*
 * Single-target defense that starts hidden and cannot attack while hidden. Each step it checks
 * whether to reveal itself, which happens when the defender's buildings have dropped to half or
 * less of the initial count, or when any attack unit is present. Revealing starts a two-step
 * countdown, and attacks stay blocked until that countdown reaches zero.
 */
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightDefenseSingleTargetHiddenBuilding: TFightDefenseSingleTargetBuilding {
        public const int REMOVE_INVISIBILITY_STEPS = 2;
		
		private int _removeInvisibilitySteps;
		
		public TFightDefenseSingleTargetHiddenBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo):
			base(ABuildingInfo, AFightActors, AFightInfo)
		{
			FIsInvisible = true;
		}
		
		private void CheckRemoveInvisibility()
		{
			if (!FIsInvisible) {
				return;
			}
			// Затаившиеся обороны не стреляют до тех пор, пока остаётся в большинстве от своих обороны
			if (FFightActors.GetBuildingsCount(TPreferredTarget.ptNone) * 2 <= FFightActors.InitialBuildingsCount) {
				FIsInvisible = false;
			}
			if (FIsInvisible) {
				TFightUnits attackUnits = FFightActors.AttackUnits;
				foreach (TFightUnitBase unit in attackUnits) {
					if (unit == null) {
						continue;
					}
					FIsInvisible = false;
				}
			}
			if (!FIsInvisible) {
				StartRemoveInvisibility();
			}
		}

		private void StartRemoveInvisibility()
		{
		    _removeInvisibilitySteps = REMOVE_INVISIBILITY_STEPS;
		}

		public override void OnStepActions() {
		    // Decremented every step, so the countdown set on the reveal step is 1 on the next
		    // step and 0 the step after, when attacks become possible.
		    --_removeInvisibilitySteps;
            if (FIsInvisible)
                CheckRemoveInvisibility();
			base.OnStepActions();
		}

		public override bool AttackAvailable() {
			return !FIsInvisible && _removeInvisibilitySteps <= 0 &&
			base.AttackAvailable();
		}
		
		public override int Hash() {
			return base.Hash() + _removeInvisibilitySteps;
		}
	}
}
