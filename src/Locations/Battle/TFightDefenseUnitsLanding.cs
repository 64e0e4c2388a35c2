/*
 * Releases the defenders stored in one building. While the building is alive, each step in which a
 * visible attacker is within triggerRange lands the next unit, placed fightHalfSize+2 along x from
 * the building. When AliveCount reaches zero, all remaining units land in a single step at random
 * points in the building's area. FLandingIndex walks FUnits in the order they were added, and
 * FAvailable turns false after the last unit, which stops all further work.
 */
using System.Collections.Generic;
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class TFightDefenseUnitsLanding : TFightDefenseUnitsLandingBase
    {
        /// <summary>
        /// Starts true. At least one unit must be added before a landing fires, because AddNextUnit
        /// indexes FUnits[FLandingIndex] directly.
        /// </summary>
        private bool FAvailable;

        private int FLandingIndex;

        private TFightBuildingBase FBuilding;

        private List<FightItemInfo> FUnits;

        private TFightActors FFightActors;

        private TFightContext FFightInfo;

        public TFightDefenseUnitsLanding(int buildingId, TFightActors fightActors, TFightContext fightInfo)
        {
            FFightActors = fightActors;
            FFightInfo = fightInfo;
            // The building is looked up once, here, and kept for the life of this handler.
            FBuilding = fightActors.AllBuildings[buildingId];
            FUnits = new List<FightItemInfo>();
            FAvailable = true;
            FLandingIndex = 0;
        }

        public void AddUnits(FightItemInfo AUnits)
        {
            FUnits.Add(AUnits);
        }

        public override void ActionPerStep()
        {
            if (FAvailable)
            {
                if (FBuilding.AliveCount > 0)
                {
                    if (AttackUnitInRange())
                    {
                        AddNextUnit(false);
                    }
                }
                else
                {
                    // When the building is gone, landing happens whether or not attackers are
                    // near.
                    AddRemainingUnits();
                }
            }
        }

        private void MoveIndex()
        {
            FLandingIndex++;
            // With 3 units, landing indices 0, 1 and 2 are used, and after the third landing the
            // index is 3, which clears FAvailable.
            if (FUnits.Count <= FLandingIndex)
            {
                FAvailable = false;
            }
        }

        private Point GetLandingCoords(bool anyCoords)
        {
            int fightHalfSize = FBuilding.BaseBuilding.Info.FightHalfSize;
            Point result;
            if (anyCoords)
            {
                // Next(2*h) returns 0 to 2h-1 on each axis. With h 3, the point spans building
                // coords -3 to +2 on x and y.
                result = FBuilding.Coords - new Point(fightHalfSize, fightHalfSize) + new Point(FFightActors.Random.Next(2 * fightHalfSize), FFightActors.Random.Next(2 * fightHalfSize));
            }
            else
            {
                // With h 3 the unit lands at building x+5 on the building's y.
                result = FBuilding.Coords + new Point(fightHalfSize + 2, 0);
            }
            return result;
        }

        private void AddNextUnit(bool anyCoords)
        {
            // The trigger point is the building's own coords, and the trigger range is the
            // building's triggerRange.
            FFightActors.AddDefenseUnit(FUnits[FLandingIndex], new TDefenseUnitLandingInfo(FBuilding.Coords, GetLandingCoords(anyCoords), FBuilding.BaseBuilding.Info.triggerRange, FBuilding.FightObjectId));
            MoveIndex();
        }

        private void AddRemainingUnits()
        {
            while (FAvailable)
            {
                // Each iteration lands one unit and advances the index, so the loop ends after the
                // last unit.
                AddNextUnit(true);
            }
        }

        private bool AttackUnitInRange()
        {
            bool result = false;
            int triggerRange = FBuilding.BaseBuilding.Info.triggerRange;
            // Stops at the first visible attacker in range. Null slots in AttackUnits are skipped.
            foreach (TFightUnitBase fUnit in FFightActors.AttackUnits)
            {
                if (fUnit != null && !fUnit.Invisible && MathHelper.CoordsInRange(FBuilding.Coords, fUnit.Coords, triggerRange))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
