/*
 * Target logic for ground attackers. Each step, CheckExistingTargetOrFindNew first drops an
 * invalid target, then may switch to a nearby defending unit, then paths to a building if no
 * target remains. The target lives in FTargetInfo as an id and type, the route lives in FPath, and
 * FIsMoving follows from path length and distance. Defenders are engaged within 32 while buildings
 * stand, and at range 10000 once Buildings is empty. The order matters: TryFindDefUnit can replace
 * a building or wall target before SelectTargetBuilding runs.
 */
using System;
using System.Linq;
using Locations.Battle.Mediator;
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class TFightUnitAttackGround : TFightUnitAttack
    {
        /// <summary>
        /// Radius within which a defending unit draws this attacker while buildings remain; it is
        /// also the third argument passed to SelectTargetUnit.
        /// </summary>
        public const int MAX_TRIGGER_RANGE_ON_DEF_UNIT = 32;
        private FightBuffsInfo _buffs;
        public TFightUnitAttackGround(FightActionRecord AActionInfo, TFightActors AFightActors, TFightContext AFightInfo) : base(AActionInfo, AFightActors, AFightInfo)
        {
        }

        protected TPreferredTarget GetSearchTargetType
        {
            get
            {
                // If no buildings of the preferred kind remain, the building search treats the
                // unit as having no preference.
                if (FPreferredTarget != TPreferredTarget.ptNone && FFightActors.GetBuildingsCount(FPreferredTarget) <= 0)
                {
                    return TPreferredTarget.ptNone;
                }
                return FPreferredTarget;
            }
        }

        protected bool CheckDefenseUnit(int fightObjectId)
        {
            TFightUnitBase fUnit;
            // The target is valid only if the defender still exists and is visible. Beyond 32 it
            // stays valid without any repathing.
            bool result = FFightActors.DefenseUnits.TryGetValue(FTargetInfo.TargetId, out fUnit) && !fUnit.Invisible;
            if (result)
            {
                // The rounded distance decides both the 32 limit and whether the unit is already
                // in range.
                int round = MathHelper.Round((FCoords - fUnit.Coords).Length);
                if (round <= MAX_TRIGGER_RANGE_ON_DEF_UNIT)
                {
                    bool inRange = round <= FRange;
                    // Inside 32, the result becomes the path search outcome, so a failed search
                    // drops the target.
                    result = FPathSearcher.FindGroundPathToUnit(FRange, FFightObjectId, FPath, fUnit.Path, false, false);
                    // Example: at distance 20 with FRange 25 the unit stops moving even if a path
                    // is found. At distance 30 it moves if the path has more than one point.
                    FIsMoving = (!inRange && FPath.Count > 1);
                }
            }
            return result;
        }

        public virtual void CheckTarget()
        {
            bool dropTarget = false;
            // Wall targets drop when the path needs updating. Building targets drop when the path
            // needs updating while the unit is moving, or when the building is missing or
            // invisible. Other target types are left as they are.
            TActorType targetType = FTargetInfo.TargetType;
            if (targetType != TActorType.atDefenseUnit)
            {
                if (targetType != TActorType.atBuilding)
                {
                    if (targetType == TActorType.atWall)
                    {
                        dropTarget = FNeedUpdatePath;
                    }
                }
                else
                {
                    TFightBuildingBase fBuilding;
                    if (FNeedUpdatePath && FIsMoving || !FFightActors.Buildings.TryGetValue(FTargetInfo.TargetId, out fBuilding) || fBuilding.IsInvisible)
                    {
                        dropTarget = true;
                    }
                }
            }
            else
            {
                dropTarget = !CheckDefenseUnit(FTargetInfo.TargetId);
            }
            if (dropTarget)
            {
                ResetTarget();
            }
        }

        public virtual bool CanSelectDefenseUnit()
        {
            // A defender may be chosen when no buildings remain, when there is no target, while
            // the unit is moving, or when it is not attacking and targets a defender or a wall.
            return FFightActors.Buildings.IsEmpty || FTargetInfo.TargetType == TActorType.atNone || FIsMoving || (!FIsAttacking && new TActorType[] { TActorType.atDefenseUnit, TActorType.atWall }.Contains(FTargetInfo.TargetType));
        }

        protected void TryFindDefUnit()
        {
            TFightUnitBase targetUnit;
            // The current defender is passed on only when it is still the target and still exists.
            if (FTargetInfo.TargetType != TActorType.atDefenseUnit || !FFightActors.DefenseUnits.TryGetValue(FTargetInfo.TargetId, out targetUnit))
            {
                targetUnit = null;
            }
            TFightUnitBase fUnit;
            fUnit = SelectTargetUnit(FFightActors.DefenseUnits, FFightActors.Buildings.IsEmpty ? 10000 : MAX_TRIGGER_RANGE_ON_DEF_UNIT, MAX_TRIGGER_RANGE_ON_DEF_UNIT, targetUnit);
            if (fUnit != null)
            {
                FTargetInfo.TargetId = fUnit.FightObjectId;
                FTargetInfo.TargetType = TActorType.atDefenseUnit;
                // A path is searched only when the defender is out of attack reach. The last
                // argument tells the searcher whether the chosen unit is the same as the previous
                // target.
                if (!AttackAvailable())
                {
                    FPathSearcher.FindGroundPathToDefUnit(FRange, FFightObjectId, FPath, fUnit.Path, FTargetInfo, fUnit == targetUnit);
                    // Squared distances avoid a square root. At 30 away with FRange 25, 900 is
                    // greater than 625, so the unit moves if the path has more than one point.
                    FIsMoving = ((FCoords - fUnit.Coords).SqrLength > MathHelper.Sqr(FRange) && FPath.Count > 1);
                }
            }
        }

        public virtual void SelectTargetBuilding()
        {
            if (!FFightActors.Buildings.IsEmpty)
            {
                // The searcher fills FPath and writes the chosen building into FTargetInfo.
                FPathSearcher.FindPathAndTargetBuilding(FPath, FFightObjectId, FRange, GetSearchTargetType, FTargetInfo, true);
                FIsMoving = (FPath.Count > 1);
            }
        }

        protected override void CheckExistingTargetOrFindNew()
        {
            CheckTarget();
            if (CanSelectDefenseUnit())
            {
                TryFindDefUnit();
            }
            // Reached when the check dropped the target and no defender was selected.
            if (!TargetAvailable())
            {
                SelectTargetBuilding();
            }
        }

        protected override bool AttackAvailable()
        {
            TFightUnitBase defUnit;
            if (new System.Collections.Generic.List<TActorType> { TActorType.atBuilding, TActorType.atWall }.Contains(FTargetInfo.TargetType))
            {
                // For buildings and walls, a path that has shrunk to one point means the unit has
                // arrived, and that counts as being able to attack.
                return FPath.Count == 1;
            }
            // Defenders use the same reach rule as ground defenders: FRange plus rounded speed
            // capped at 4, or sharing a square.
            return FTargetInfo.TargetType == TActorType.atDefenseUnit && FFightActors.DefenseUnits.TryGetValue(FTargetInfo.TargetId, out defUnit) && !defUnit.Invisible && (MathHelper.CoordsInRange(FCoords, defUnit.Coords, FRange + Math.Min(MathHelper.Round(SpeedPerStep), 4)) || MathHelper.SameSquare(FCoords, defUnit.Coords));
        }

        public override void OnDamageEnded()
        {
        }

        protected override Pirates.Types.GameObjectType GetGOType()
        {
            return Pirates.Types.GameObjectType.Unit;
        }
    }
}
