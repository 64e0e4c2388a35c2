/*
 * Path search for a wall-breaking unit. A Dijkstra-style search from the unit's cell follows the
 * move mask and adds FWallWeight at walls, tracking in FPathContainsWall whether a route has
 * crossed a wall. It stops at the first building cell reached by such a route, taking the cell
 * just before it as the target, and otherwise falls back to the first wall cell met.
 * SetNotDetailedPath then follows FDirections from the target back to the start. Each wall on the
 * way discards what was collected so far, so the result runs from the start to the wall nearest it
 * on the route.
 */
using System;
using Locations.Battle;

namespace Locations.PathSearchers
{
    public class WallsBreakerPathSearcher : IDisposable
    {
        public const int MaxWallBreakerPathLength = 1000000;

        private int FWallWeight;
        private readonly TBoolMatrix FWallsMask;
        private readonly TBoolMatrix FBuildingsMask;
        private readonly TByteMatrix FMoveMask;

        private readonly CellsQueue FCellsQueue;
        private readonly ArraysManager _arraysManager;
        private TByteMatrix FDirections;
        private TWordMatrix FWeights;
        private TBoolMatrix FProcessedPoints;
        private TBoolMatrix FPathContainsWall;
        private CellsQueueEntry FCurrEntry;
        private Point FTargetWallCoords;
        private Point FNearestWallCoords;
        private bool FNearestWallFound;
        private bool FTargetFound;

        public WallsBreakerPathSearcher(TBoolMatrix wallsMask, TBoolMatrix buildingsMask, TByteMatrix moveMask, CellsQueue cellsQueue, int wallWeght, ArraysManager arraysManager)
        {
            FWallsMask = wallsMask;
            FWallWeight = wallWeght;
            FBuildingsMask = buildingsMask;
            FMoveMask = moveMask;
            FCellsQueue = cellsQueue;
            _arraysManager = arraysManager;
        }

        /// <summary>
        /// Every search borrows fresh matrices and resets both found flags; FinalizeSearchData
        /// returns them all.
        /// </summary>
        private void InitializeSearchData()
        {
            FNearestWallFound = false;
            FTargetFound = false;
            FProcessedPoints = _arraysManager.GetDefaultBoolMatrix();
            FPathContainsWall = _arraysManager.GetDefaultBoolMatrix();
            FDirections = _arraysManager.GetDefaultByteMatrix();
            FWeights = _arraysManager.GetDefaultWeightMatrix();
            FCellsQueue.Initialize();
        }

        private void FinalizeSearchData()
        {
            FCellsQueue.Dispose();
            _arraysManager.Dispose(FWeights);
            _arraysManager.Dispose(FDirections);
            _arraysManager.Dispose(FPathContainsWall);
            _arraysManager.Dispose(FProcessedPoints);
        }

        private void ProcessPoint()
        {
            for (byte DirCounter = 0; DirCounter < OffsetInfo.Offsets.Length; DirCounter++)
            {
                OffsetInfo p = OffsetInfo.Offsets[DirCounter];
                if ((FMoveMask[FCurrEntry.X, FCurrEntry.Y] & p.Direction) != 0)
                {
                    // Cost into the neighbour is the current weight plus the step's MoveWeight,
                    // with FWallWeight added below when the neighbour is a wall.
                    int Tmp = FWeights[FCurrEntry.X, FCurrEntry.Y] + p.MoveWeight;
                    int x1 = FCurrEntry.X + p.OffsetX;
                    int y1 = FCurrEntry.Y + p.OffsetY;

                    if (FProcessedPoints[x1, y1])
                        continue;

                    //adding weight of wall
                    if (FWallsMask[x1, y1])
                    {
                        Tmp += FWallWeight;
                        // The first wall met is kept as a fallback target in case no building
                        // behind a wall is reached.
                        if (!FNearestWallFound)
                        {
                            FNearestWallFound = true;
                            FNearestWallCoords = new Point(x1, y1);
                        }
                    }

                    // Only strictly cheaper routes are kept, and a single anti-direction is
                    // stored, so ties keep the route found first.
                    if (FWeights[x1, y1] > Tmp)
                    {
                        // A route counts as crossing a wall if this neighbour is a wall or the
                        // route to the current cell already crossed one.
                        FPathContainsWall[x1, y1] = FWallsMask[x1, y1] || FPathContainsWall[FCurrEntry.X, FCurrEntry.Y];
                        if (FBuildingsMask[x1, y1] && FPathContainsWall[x1, y1])
                        {
                            FTargetFound = true;
                            // The current cell, not the building cell, becomes the target;
                            // returning here leaves the current cell unmarked and ends the search.
                            FTargetWallCoords = new Point(FCurrEntry.X, FCurrEntry.Y);
                            return;
                        }
                        FCellsQueue.AddEntry(Tmp, x1, y1);
                        FDirections[x1, y1] = p.AntiDirection;
                        FWeights[x1, y1] = (ushort)Tmp;
                    }
                }
            }
            FProcessedPoints[FCurrEntry.X, FCurrEntry.Y] = true;
        }

        /// <summary>
        /// Buckets are drained in order of distance until a target is found or the queue runs out,
        /// and only then does the first wall seen become the target.
        /// </summary>
        private void FindTarget()
        {
            while (!FTargetFound && FCellsQueue.MoveToNextDist())
            {
                FCurrEntry = FCellsQueue.CurrEntry;

                do
                {
                    if (!FProcessedPoints[FCurrEntry.X, FCurrEntry.Y])
                        ProcessPoint();

                    FCurrEntry = FCurrEntry.Next;
                }
                while (FCurrEntry != null && !FTargetFound);
            }
            if (!FTargetFound)
            {
                FTargetWallCoords = FNearestWallCoords;
            }
        }

        public void SetNotDetailedPath(Point ACoords, UnitPath AUnitPath)
        {
            InitializeSearchData();
            // The start is the only seed, with weight 0.
            FWeights[ACoords.x, ACoords.y] = 0;
            FCellsQueue.AddEntry(0, ACoords.x, ACoords.y);

            FindTarget();

            MVC.Assert.IsTrue(FTargetFound || FNearestWallFound, "TWallsBreakerPathSearcher.GetNotDetailedPath: Target not found!");

            AUnitPath.Clear();
            Point LCellCoords = FTargetWallCoords;
            // Directions point from each cell back toward the start, so stepping along them leads
            // from the target to the unit.
            byte LDir = FDirections[LCellCoords.x, LCellCoords.y];
            AUnitPath.AddEntry(LCellCoords.x, LCellCoords.y, 0);
            while (LCellCoords != ACoords)
            {
                LCellCoords = MoveDirection.GetNextSquare(LDir, LCellCoords);
                byte LAntiDir;
                // Meeting a wall discards the entries collected so far and restarts the path at
                // that wall with direction 0.
                if (FWallsMask[LCellCoords.x, LCellCoords.y])
                {
                    AUnitPath.Clear();
                    LAntiDir = 0;
                }
                else
                {
                    LAntiDir = MoveDirection.GetAntiDirection(LDir);
                }
                AUnitPath.AddEntry(LCellCoords.x, LCellCoords.y, LAntiDir, true);
                LDir = FDirections[LCellCoords.x, LCellCoords.y];
            }
            FinalizeSearchData();
        }

        /// <summary>
        /// Holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
