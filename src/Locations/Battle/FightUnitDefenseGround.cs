/*
 * Ground-moving defender. It retargets only when it is off a wall and its target is gone,
 * invisible or out of range. It can attack within its range plus a small step allowance, and it
 * wanders inside its home building's footprint. Each pathing call sets FIsMoving when the searcher
 * returns more than one point.
 */
using System;
using Locations.PathSearchers;
using Pirates.Records;

namespace Locations.Battle
{
    public class FightUnitDefenseGround : FightUnitDefense
    {
        /// <summary>
        /// Holds the same landing info object the base keeps in _landingInfo.
        /// </summary>
        protected TDefenseUnitLandingInfo FLandingInfo;

        public FightUnitDefenseGround(FightItemInfo unitInfo, TFightActors AFightActors, TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo) : base(unitInfo, AFightActors, ALadingInfo, AFightInfo)
        {
            FLandingInfo = ALadingInfo;
        }

        protected bool NeedFindTarget()
        {
            TFightUnitBase fAttackUnit;
            // A unit standing on a wall never retargets, whatever its target's state.
            return !FPathSearcher.CheckUnitOnWall(FCoords) && (!FFightActors.AttackUnits.TryGetValue(FTargetInfo.TargetId, out fAttackUnit) || fAttackUnit.Invisible || !MathHelper.CoordsInRange(FCoords, fAttackUnit.Coords, FRange));
        }

        protected override bool AttackAvailable()
        {
            TFightUnitBase fAttackUnit;
            // The reach is FRange plus rounded speed per step, capped at 4. With FRange 10 and
            // SpeedPerStep 2.6 the check uses 13. Sharing a square with the target also counts as
            // in reach.
            return !FPathSearcher.CheckUnitOnWall(FCoords) && FFightActors.AttackUnits.TryGetValue(FTargetInfo.TargetId, out fAttackUnit) && !fAttackUnit.Invisible && (MathHelper.CoordsInRange(FCoords, fAttackUnit.Coords, FRange + Math.Min(MathHelper.Round(SpeedPerStep), 4)) || MathHelper.SameSquare(FCoords, fAttackUnit.Coords));
        }

        public override void SetRandomPointToGo()
        {
            // The wander area is the footprint of the building whose fight id is in the landing
            // info, looked up in AllBuildings.
            TFightBuildingBase building = FFightActors.AllBuildings[FLandingInfo.BuildingFightOID];
            FPathSearcher.FindGroundRandomPointToGo(building.BaseBuilding.Coords, building.BaseBuilding.SquareSize, FPath);
            FIsMoving = (FPath.Count > 1);
        }

        public override void SetUnitPathDefault(TFightUnitBase toUnit)
        {
            // Asks for a ground path that ends within FRange of the target unit's path.
            FPathSearcher.FindGroundPathToUnit(FRange, FFightObjectId, FPath, toUnit.Path, true, true);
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
