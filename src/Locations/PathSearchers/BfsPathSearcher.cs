/*
 * Base for grid path searchers that build a weight field spreading out from seed cells with the
 * bucketed CellsQueue, then trace unit paths back down it. SetUpDistances rebuilds FWeights and
 * FDirections from the subclass seeds in InitializeAll only after MoveMaskChanged. After
 * WallRemoved it just requeues the freed cells, and otherwise it reuses the cached field.
 * ProcessPoint relaxes the neighbours that the move mask allows, adding FWallWeight on wall cells.
 * It stores the anti-direction pointing back toward the cheaper cell, OR-ing directions together
 * on ties. SetNotDetailedPath follows those directions from a cell and then lets subclasses adjust
 * the path end.
 */
using System.Collections.Generic;
using Locations.Battle;

namespace Locations.PathSearchers
{
    public abstract class BfsPathSearcher : IPathChangesObserver
    {
        protected byte FRadius;
        protected byte FWallWeight;
        protected TBoolMatrix FWallsMask;
        protected TByteMatrix FMoveMask;
        protected CellsQueue FCellsQueue;
        /// <summary>
        /// Starts true, so the first SetUpDistances builds the whole field.
        /// </summary>
        protected bool FNeedReinit;
        /// <summary>
        /// Walls removed since the last search; the next SetUpDistances consumes them and then
        /// clears the list.
        /// </summary>
        protected List<Point> FWallsRemoved;
        protected TByteMatrix FDirections;
        protected TWordMatrix FWeights;
        protected CellsQueueEntry FCurrEntry;
        protected TBoolMatrix FProcessedPoints;
        protected ArraysManager FArraysManager;
        protected BuildingsMasksInfo FBuildingsMasksInfo;

        protected BfsPathSearcher(CellsQueue queue, byte radius, byte wallWeight, TBoolMatrix wallMask, TByteMatrix moveMask, BuildingsMasksInfo buildingsMasksInfo, ArraysManager arraysManager)
        {
            FCellsQueue = queue;
            FRadius = radius;
            FWallWeight = wallWeight;
            FWallsMask = wallMask;
            FMoveMask = moveMask;
            FNeedReinit = true;
            FWallsRemoved = new List<Point>();
            FBuildingsMasksInfo = buildingsMasksInfo;
            FArraysManager = arraysManager;
        }

        public void MoveMaskChanged()
        {
            FNeedReinit = true;
        }

        public void WallRemoved(Point coords)
        {
            FWallsRemoved.Add(coords);
        }

        /// <summary>
        /// Clears the path and brings the field up to date, then walks it. A cell's direction byte
        /// can hold several tied directions; GetDirectionsByMask also receives unitId ^ x ^ y, so
        /// its result can vary with the unit and the cell.
        /// </summary>
        public void SetNotDetailedPath(UnitPath unitPath, TTargetInfo targetInfo, Point coords, int unitId, bool needUpdatePathEnd)
        {
            unitPath.Clear();
            SetUpDistances();
            Point point = coords;
            byte direction = FBuildingsMasksInfo.GetDirectionsByMask(FDirections[point.x, point.y], unitId ^ point.x ^ point.y);
            unitPath.AddEntry(point, direction);
            // The walk stops at a seed (weight 0), on a wall cell, or where no direction was
            // recorded; the stopping cell has already been added.
            while (FWeights[point.x, point.y] > 0 && !FWallsMask[point.x, point.y] && direction != 0)
            {
                point = NextPoint(point, direction);
                direction = FBuildingsMasksInfo.GetDirectionsByMask(FDirections[point.x, point.y], unitId ^ point.x ^ point.y);
                unitPath.AddEntry(point, direction);
            }
            // The end is adjusted only when the walk did not stop on a wall and the caller asked
            // for it.
            if (!FWallsMask[point.x, point.y] && needUpdatePathEnd)
            {
                UpdatePathEnd(unitId, unitPath, targetInfo);
            }
        }

        protected abstract void InitializeAll();

        /// <summary>
        /// The queue and FProcessedPoints are borrowed only for one search and must be released by
        /// FinalizeSearchData.
        /// </summary>
        protected void InitializeSearchData()
        {
            //Prepare queue
            FCellsQueue.Initialize();

            //Get empty logical map data
            FProcessedPoints = FArraysManager.GetDefaultBoolMatrix();
        }

        protected void FinalizeSearchData()
        {
            //Release data structures
            FArraysManager.Dispose(FProcessedPoints);
            FCellsQueue.Dispose();
        }

        /// <summary>
        /// ProcessPoint only improves a cell whose stored weight exceeds the new cost, so the
        /// default weights from the ArraysManager act as unreached.
        /// </summary>
        protected void ReinitMatrices()
        {
            //Release geometric array data structures
            FArraysManager.Dispose(FWeights);
            FArraysManager.Dispose(FDirections);

            //Get empty geometric array data structures
            FWeights = FArraysManager.GetDefaultWeightMatrix();
            FDirections = FArraysManager.GetDefaultByteMatrix();
        }

        /// <summary>
        /// Lowers each freed cell by the wall weight and requeues it at that cost, so the cheaper
        /// route spreads to its neighbours without a full rebuild; for example, a weight of 30 with
        /// wall weight 20 becomes 10 and is queued at 10.
        /// </summary>
        protected void InitializeWallsRemoved()
        {
            foreach (Point coords in FWallsRemoved)
            {
                FWeights[coords.x, coords.y] -= FWallWeight;
                FCellsQueue.AddEntry(FWeights[coords.x, coords.y], coords);
            }
            FWallsRemoved.Clear();
        }

        protected void ProcessPoint()
        {
            for (byte DirCounter = 0; DirCounter < OffsetInfo.Offsets.Length; DirCounter++)
            {
                if ((FMoveMask[FCurrEntry.X, FCurrEntry.Y] & OffsetInfo.Offsets[DirCounter].Direction) != 0)
                {
                    // Cost into the neighbour is the current weight plus the step's MoveWeight,
                    // plus FWallWeight if the neighbour is a wall; for example, 12 + 5 + 20 = 37.
                    ushort Tmp = (ushort)(FWeights[FCurrEntry.X, FCurrEntry.Y] + OffsetInfo.Offsets[DirCounter].MoveWeight);
                    sbyte x1 = (sbyte)(FCurrEntry.X + OffsetInfo.Offsets[DirCounter].OffsetX);
                    sbyte y1 = (sbyte)(FCurrEntry.Y + OffsetInfo.Offsets[DirCounter].OffsetY);

                    //adding weight of wall
                    if (FWallsMask[x1, y1]) Tmp += FWallWeight;

                    if (!FProcessedPoints[x1, y1])
                    {
                        // A strictly cheaper route replaces the direction and requeues the cell;
                        // an equal one adds its direction, so every equally short route is kept.
                        if (FWeights[x1, y1] > Tmp)
                        {
                            FCellsQueue.AddEntry((int)Tmp, (int)x1, (int)y1);
                            FDirections[x1, y1] = OffsetInfo.Offsets[DirCounter].AntiDirection;
                            FWeights[x1, y1] = Tmp;
                        }
                        else if (FWeights[x1, y1] == Tmp)
                        {
                            FDirections[x1, y1] |= OffsetInfo.Offsets[DirCounter].AntiDirection;
                        }
                    }
                }

            }
            FProcessedPoints[FCurrEntry.X, FCurrEntry.Y] = true;
        }

        protected void SetUpDistances()
        {
            // A full reinit takes precedence over removed walls because it rebuilds everything;
            // the removed-wall list is cleared either way at the end.
            if (FNeedReinit || FWallsRemoved.Count > 0)
            {
                InitializeSearchData();

                if (FNeedReinit)
                {
                    ReinitMatrices();
                    InitializeAll();
                }

                else if (FWallsRemoved.Count > 0)
                {
                    InitializeWallsRemoved();
                }

                // Each bucket holds a linked list of entries at one distance. A cell can be queued
                // again after improving, so later stale copies are skipped by the processed check.
                while (FCellsQueue.MoveToNextDist())
                {
                    FCurrEntry = FCellsQueue.CurrEntry;

                    do
                    {
                        if (!FProcessedPoints[FCurrEntry.X, FCurrEntry.Y]) ProcessPoint();

                        FCurrEntry = FCurrEntry.Next;
                    }
                    while (FCurrEntry != null);
                }

                FinalizeSearchData();
            }
            FWallsRemoved.Clear();
            FNeedReinit = false;
        }

        protected Point NextPoint(Point point, byte direction)
        {
            return MoveDirection.GetNextSquare(direction, point);
        }

        /// <summary>
        /// By default the path end is left unchanged.
        /// </summary>
        protected virtual void UpdatePathEnd(int unitId, UnitPath path, TTargetInfo targetInfo) { }
    }
}
