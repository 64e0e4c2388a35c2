/*
 * Searcher whose targets are buildings. InitializeAll seeds each building's attack squares, taken
 * from BuildingsMasksInfo for its size and FRadius, wherever the move-squares matrix allows them,
 * queueing only the boundary squares. After the base walk, UpdatePathEnd finds the nearest
 * reachable building to the path's last cell and writes it into the target info. For some
 * unit/building pairs it then moves the last cell to a randomly chosen usable boundary square of
 * that building.
 */
using System;
using System.Collections.Generic;
using Locations.Battle;

namespace Locations.PathSearchers
{
    public class DefaultPathSearcher : BfsPathSearcher
    {
        private readonly Random _random;
        private readonly IEnumerable<IPathSearcherBuilding> _buildings;
        /// <summary>
        /// Maps a building's ObjectId to the id written into TTargetInfo.TargetId.
        /// </summary>
        private readonly Dictionary<int, int> _buildingsIdByOId;
        private readonly TByteMatrix _moveSquaresMatrix;

        public DefaultPathSearcher(byte radius, byte wallWeight, CellsQueue queue, TBoolMatrix wallMask, TByteMatrix moveMask,
            TByteMatrix moveSquaresMatrix, BuildingsMasksInfo buildingsMasksInfo, IEnumerable<IPathSearcherBuilding> buildings, Random random, Dictionary<int, int> buildingsIdByOId, ArraysManager arraysManager)
            : base(queue, radius, wallWeight, wallMask, moveMask, buildingsMasksInfo, arraysManager)
        {
            _buildings = buildings;
            _random = random;
            _buildingsIdByOId = buildingsIdByOId;
            _moveSquaresMatrix = moveSquaresMatrix;
        }

        /// <summary>
        /// Measures how far the cell lies outside each building's footprint in x and y, charging 7
        /// per diagonal step and 5 per straight step. For example, a building at (10,10) of size 3
        /// and cell (15,11) give offsets 3 and 0, so the distance is 15. Only buildings closer than
        /// FRadius + 4 whose attack squares meet this cell's move-squares mask count, and on ties
        /// the first one enumerated wins.
        /// </summary>
        protected IPathSearcherBuilding GetNearestBuilding(Point coords)
        {
            IPathSearcherBuilding nearestBuilding = null;
            byte moveSquaresMask = _moveSquaresMatrix[coords.x, coords.y];
            int sqrDistance = FRadius + 4;
            foreach (IPathSearcherBuilding building in _buildings)
            {
                int relativeX = coords.x - building.MovePosition.x;
                int relativeY = coords.y - building.MovePosition.y;
                int offsetX = Math.Abs(MathHelper.EnsureRange(coords.x - building.MovePosition.x, 0, building.MoveSize - 1) - relativeX);
                int offsetY = Math.Abs(MathHelper.EnsureRange(coords.y - building.MovePosition.y, 0, building.MoveSize - 1) - relativeY);
                int currentSqrDistance = 7 * Math.Min(offsetX, offsetY) + 5 * Math.Abs(offsetX - offsetY);
                if (currentSqrDistance < sqrDistance && (FBuildingsMasksInfo.GetAttackSquarePositions(building.MoveSize, FRadius, relativeX, relativeY) & moveSquaresMask) != 0)
                {
                    nearestBuilding = building;
                    sqrDistance = currentSqrDistance;
                }
            }
            return nearestBuilding;
        }

        protected override void UpdatePathEnd(int AUnitID, UnitPath APath, TTargetInfo ATargetInfo)
        {
            IPathSearcherBuilding LNearestBuilding = GetNearestBuilding(new Point(APath.Last.X, APath.Last.Y));
            if (LNearestBuilding == null)
                return;
            ATargetInfo.TargetType = TActorType.atBuilding;
            ATargetInfo.TargetId = _buildingsIdByOId[LNearestBuilding.ObjectId];
            // For a non-negative XOR, n is -1, 0 or 1, and 0 keeps the end as is; for example,
            // unit 5 and object 6 give 5^6 = 3, 3 % 3 = 0, n = -1, so the end is moved.
            int n = -1 + (AUnitID ^ LNearestBuilding.ObjectId) % 3;
            if (n != 0 && APath.Count > 1)
            {
                int LNewPathX = -1;
                int LNewPathY = -1;
                byte LAntiDirection;
                Point LBuildingPosition = LNearestBuilding.MovePosition;
                UnitPathEntry LPathEntry = APath.Last;
                Point LDelta = new Point(
                    LPathEntry.X - LBuildingPosition.x,
                    LPathEntry.Y - LBuildingPosition.y);
                // The first pass counts the usable boundary squares; the second pass stops at the
                // one whose index was drawn at random.
                SearchSquare[] searchSquares = FBuildingsMasksInfo.GetBoundaryNearest(LNearestBuilding.MoveSize, FRadius, LDelta.x, LDelta.y);
                int counter = 0;
                foreach (SearchSquare searchSquare in searchSquares)
                {
                    if ((_moveSquaresMatrix[LBuildingPosition.x + searchSquare.X, 
                        LBuildingPosition.y + searchSquare.Y] & searchSquare.Mask) != 0)
                    {
                        counter++;
                    }
                }
                if (counter > 0)
                {
                    counter = _random.Next(counter);
                    foreach (SearchSquare searchSquare in searchSquares)
                    {
                        LNewPathX = LBuildingPosition.x + searchSquare.X;
                        LNewPathY = LBuildingPosition.y + searchSquare.Y;
                        if ((_moveSquaresMatrix[LNewPathX, LNewPathY] & searchSquare.Mask) != 0)
                        {
                            if (counter == 0)
                                break;
                            counter--;
                        }
                    }

                    // The new cell must pass the 0 to 47 range check used here and have weight 0,
                    // so it is one of the seeded squares.
                    if (InRange(LNewPathX, 0, 47) && InRange(LNewPathY, 0, 47) && FWeights[LNewPathX, LNewPathY] == 0)
                    {
                        // First tries to point the second-to-last entry straight at the new cell
                        // and move the last entry there. If the move mask forbids that step, it
                        // appends the new cell after the old last entry when that step is allowed,
                        // and otherwise leaves the path unchanged.
                        LPathEntry = APath.Last.Prev;
                        LAntiDirection = MoveDirection.GetDirectionByOffset(
                            LNewPathX - LPathEntry.X,
                            LNewPathY - LPathEntry.Y);
                        if ((FMoveMask[LPathEntry.X, LPathEntry.Y] & LAntiDirection) != 0)
                        {
                            LPathEntry.Direction = LAntiDirection;
                            APath.Last.X = LNewPathX;
                            APath.Last.Y = LNewPathY;
                        }
                        else
                        {
                            LAntiDirection = MoveDirection.GetDirectionByOffset(
                                LNewPathX - LPathEntry.Next.X,
                                LNewPathY - LPathEntry.Next.Y);
                            if ((FMoveMask[LPathEntry.Next.X, LPathEntry.Next.Y] & LAntiDirection) != 0)
                            {
                                APath.Last.Direction = LAntiDirection;
                                APath.AddEntry(LNewPathX, LNewPathY, 0);
                            }
                        }
                    }
                }
            }
        }

        protected bool InRange(int value, int min, int max)
        {
            return MathHelper.InRange(value, min, max);
        }

        /// <summary>
        /// Resets each usable attack square to weight 0, or FWallWeight on a wall, and clears its
        /// direction. Only boundary squares are queued, all in bucket 0, even a boundary wall
        /// square whose stored weight is FWallWeight.
        /// </summary>
        protected override void InitializeAll()
        {
            SearchSquare searchSquare;
            foreach (IPathSearcherBuilding building in _buildings)
            {
                SearchSquare[] searchSquares = FBuildingsMasksInfo.GetBuildingAddMask((byte)building.MoveSize, FRadius).SearchData;
                int limit = searchSquares.Length;
                for (int i = 0; i < limit; i++)
                {
                    searchSquare = searchSquares[i];
                    Point dataCoords = building.MovePosition + searchSquare.Coords;
                    if ((_moveSquaresMatrix[dataCoords.x, dataCoords.y] & searchSquare.Mask) == 0)
                        continue;
                    FDirections[dataCoords.x, dataCoords.y] = 0;
                    FWeights[dataCoords.x, dataCoords.y] = FWallsMask[dataCoords.x, dataCoords.y] ? FWallWeight : (byte)0;
                    if (searchSquare.IsBoundary)
                    {
                        FCellsQueue.AddEntry(0, dataCoords);
                    }
                }
            }
        }

    }
}
