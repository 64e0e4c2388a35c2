/*
 * Flying defender. It retargets when its target attack unit is missing, invisible or outside
 * FRange. It attacks only inside FRange, with no step allowance and no wall rule. It flies
 * straight paths toward targets, and when it has no target it wanders within 40 of its trigger
 * point.
 */
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightUnitDefenseAir : FightUnitDefense
    {
        public TFightUnitDefenseAir(FightItemInfo unitInfo, TFightActors AFightActors,
            TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo) : base(
                unitInfo, AFightActors, ALadingInfo, AFightInfo)
        {
        }

        protected bool NeedFindTarget()
        {
            bool result;
            TFightUnitBase fAttackUnit;
            result = (!FFightActors.AttackUnits.TryGetValue(FTargetInfo.TargetId, out fAttackUnit) ||
                      fAttackUnit.Invisible || !MathHelper.CoordsInRange(FCoords, fAttackUnit.Coords, FRange));
            return result;
        }

        protected override bool AttackAvailable()
        {
            bool result;
            TFightUnitBase fAttackUnit;
            // Unlike ground defenders, there is no speed allowance and no same-square case, so the
            // target must be within FRange.
            result = FFightActors.AttackUnits.TryGetValue(FTargetInfo.TargetId, out fAttackUnit) && !fAttackUnit.Invisible &&
                     MathHelper.CoordsInRange(FCoords, fAttackUnit.Coords, FRange);
            return result;
        }

        public override void SetRandomPointToGo()
        {
            // Wander points are centered on the building's trigger coords, not on the landing
            // point.
            FPathSearcher.FindAirRandomPointToGo(_landingInfo.TriggerCoords, 40, FPath);
            FIsMoving = (FPath.Count > 1);
        }

        public override void SetUnitPathDefault(TFightUnitBase toUnit)
        {
            // A straight line from the current coords toward the target, stopping within FRange.
            FPathSearcher.FindStraightPathToUnit(FCoords, toUnit.Coords, FRange, FPath);
            FIsMoving = (FPath.Count > 1);
        }

        protected override void CheckExistingTargetOrFindNew()
        {
            if (NeedFindTarget())
            {
                FindTargetDefault();
            }
        }
    }
}
