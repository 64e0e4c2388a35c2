/*
 * Greedy short-range path builder that runs no full search. From the start it keeps stepping to
 * the allowed neighbour with the lowest sum of squared step length, squared distance to the target
 * and wall weight. It never reverses its last step unless nothing else is allowed, and stops after
 * DefaultSearchPathLength non-wall cells or at the target. When an old path is supplied,
 * SetOldPath maps it onto cells, and the old path's prefix replaces the greedy steps whenever the
 * greedy cursor falls further from the target. Trailing wall cells are trimmed, UpdatePath merges
 * step pairs into single moves, and CheckPathForWalls tests a straight walk.
 */
using System;
using Locations.Battle;

namespace Locations.PathSearchers
{
    public class DummyPathSearcher : IDisposable
    {
        public const int DefaultSearchPathLength = 6;

        private int FWallWeight;
        private readonly TBoolMatrix FWallsMask;
        private readonly TByteMatrix FMoveMask;

        private int FTempX;
        private int FTempY;

        private Point FPointTo;
        private readonly UnitPath FOldPath;

        public DummyPathSearcher(UnitPathEntriesHolder pathEntriesHolder, TBoolMatrix wallsMask, TByteMatrix moveMask, int wallWeight)
        {
            FWallsMask = wallsMask;
            FMoveMask = moveMask;
            FWallWeight = wallWeight;
            FOldPath = new UnitPath(pathEntriesHolder);
        }

        /// <summary>
        /// Each old entry's coordinates are shifted right by 3 (divided by 8, rounded down; X = 37
        /// gives 4). The resulting cells are then joined from the start cell with unit steps of
        /// sign(dx), sign(dy), one entry per step.
        /// </summary>
        private void SetOldPath(Point AStartSquare, UnitPath AOldPath)
        {
            FOldPath.Clear();
            Point LStartCell = AStartSquare;
            {
                Point LEndCell;
                Point LDelta;
                byte LDirection;
                UnitPathEntry LFirstSquare = AOldPath.First;
                while (LFirstSquare.Next != null)
                {
                    UnitPathEntry LSecondSquare = LFirstSquare.Next;
                    LEndCell.x = LSecondSquare.X >> 3;
                    LEndCell.y = LSecondSquare.Y >> 3;

                    while (LStartCell != LEndCell)
                    {
                        LDelta.x = Math.Sign(LEndCell.x - LStartCell.x);
                        LDelta.y = Math.Sign(LEndCell.y - LStartCell.y);
                        LDirection = MoveDirection.GetDirectionByOffset(LDelta);
                        if (LDelta == Point.Zero)
                            continue;
                        FOldPath.AddEntry(LStartCell, LDirection);
                        LStartCell += LDelta;
                    }

                    LFirstSquare = LSecondSquare;
                }
            }
            // The last reached cell closes the old path with direction 0.
            FOldPath.AddEntry(LStartCell, 0);
        }

        private void ProcessPoint(UnitPath AUnitPath)
        {
            byte DirCounter;
            int MinIndex = -1, BackIndex = -1, nx, ny;
            int MinWeight = int.MaxValue, LWeight = 0;
            OffsetInfo p;
            for (DirCounter = 0; DirCounter < OffsetInfo.Offsets.Length; DirCounter++)
            {
                if ((FMoveMask[FTempX, FTempY] & OffsetInfo.Offsets[DirCounter].Direction) != 0)
                {
                    p = OffsetInfo.Offsets[DirCounter];
                    nx = FTempX + p.OffsetX;
                    ny = FTempY + p.OffsetY;
                    // For example, with the target at (10,10) and the cursor at (5,5), the step
                    // (+1,+1) scores 1+1+16+16 = 34 while (+1,0) scores 1+0+16+25 = 42, so the
                    // diagonal wins.
                    LWeight = MathHelper.Sqr(p.OffsetX) + MathHelper.Sqr(p.OffsetY) + //MovementWeight
                              MathHelper.Sqr(nx - FPointTo.x) + MathHelper.Sqr(ny - FPointTo.y);//PathWeight
                    if (FWallsMask[nx, ny])
                        LWeight += FWallWeight;

                    // A step whose anti-direction equals the previous entry's direction would go
                    // straight back; it is remembered only as the dead-end fallback.
                    if (AUnitPath.Count != 0 && p.AntiDirection == AUnitPath.Last.Direction)
                        BackIndex = DirCounter;

                    if (LWeight < MinWeight &&
                        (AUnitPath.Count == 0 || p.AntiDirection != AUnitPath.Last.Direction))
                    {
                        MinIndex = DirCounter;
                        MinWeight = LWeight;
                    }
                }
            }
            // In a dead end the only allowed move is straight back.
            if (MinIndex == -1)
                MinIndex = BackIndex;
            p = OffsetInfo.Offsets[MinIndex];
            // The current cell is recorded with the chosen direction before the cursor moves on.
            AUnitPath.AddEntry(FTempX, FTempY, p.Direction);
            FTempX += p.OffsetX;
            FTempY += p.OffsetY;
        }

        /// <summary>
        /// Wherever three consecutive entries allow it, the middle one is dropped. The first entry
        /// then takes the direction MoveDirection.GetDirection builds from the two steps, provided
        /// the move mask allows it and the third cell is at most one cell away in each axis. For
        /// example, (3,3) right to (4,3) then up to (4,4) becomes one move from (3,3) to (4,4).
        /// </summary>
        private void UpdatePath(UnitPath AUnitPath)
        {
            if (AUnitPath.Count < 2)
                return;
            byte LDirection;
            UnitPathEntry LFirstEntry = AUnitPath.First;
            UnitPathEntry LSecondEntry = LFirstEntry.Next;
            for (UnitPathEntry i = LSecondEntry.Next; i != null; i = i.Next)
            {
                LDirection = MoveDirection.GetDirection(LFirstEntry.Direction, LSecondEntry.Direction);
                if ((FMoveMask[LFirstEntry.X, LFirstEntry.Y] & LDirection) != 0
                    && Math.Abs(LFirstEntry.X - i.X) <= 1
                    && Math.Abs(LFirstEntry.Y - i.Y) <= 1)
                {
                    LFirstEntry.Direction = LDirection;
                    AUnitPath.Remove(LSecondEntry);
                }
                else
                {
                    LFirstEntry = LSecondEntry;
                }
                LSecondEntry = i;
            }
        }

        public void SetNotDetailedPath(UnitPath APath, UnitPath AOldPath, Point ACoordsFrom, Point ACoordsTo, bool AUseOldPath)
        {
            APath.Clear();
            const int LCellsCount = DefaultSearchPathLength;
            int LCounter = 0;
            UnitPathEntry LOldPathEntry;
            int LRemainCells = LCellsCount;
            bool LUseOldPath = AUseOldPath;
            if (LUseOldPath)
                SetOldPath(ACoordsFrom, AOldPath);
            FPointTo = ACoordsTo;
            FTempX = ACoordsFrom.x;
            FTempY = ACoordsFrom.y;
            int LPathPos = 0;
            LOldPathEntry = FOldPath.First;
            while (LRemainCells > 0 && new Point(FTempX, FTempY) != ACoordsTo)
            {
                if (LUseOldPath)
                {
                    // If the cursor is further (squared distance) from the target than the current
                    // old-path entry, the greedy entries added since the last copy are removed.
                    // Old entries are copied up to the current step count, and the cursor jumps to
                    // the next old entry.
                    if (MathHelper.Sqr(FTempX - FPointTo.x) + MathHelper.Sqr(FTempY - FPointTo.y) >
                        MathHelper.Sqr(LOldPathEntry.X - FPointTo.x) + MathHelper.Sqr(LOldPathEntry.Y - FPointTo.y))
                    {
                        while (APath.Count > LPathPos)
                            APath.Remove(APath.Last);
                        while (LPathPos < LCounter)
                        {
                            APath.AddEntry(LOldPathEntry.X, LOldPathEntry.Y, LOldPathEntry.Direction);
                            LOldPathEntry = LOldPathEntry.Next;
                            LPathPos++;
                        }
                        FTempX = LOldPathEntry.X;
                        FTempY = LOldPathEntry.Y;
                    }
                    LCounter++;
                    // Once the step count reaches the old path's length, only greedy steps are
                    // used.
                    if (LCounter == FOldPath.Count)
                        LUseOldPath = false;
                }
                // Only non-wall cells use up the step budget.
                if (!FWallsMask[FTempX, FTempY])
                    LRemainCells--;
                ProcessPoint(APath);
            }
            APath.AddEntry(FTempX, FTempY, 0);

            // Trailing wall cells are removed, but at least one entry is always kept.
            while (APath.Count > 1 && FWallsMask[APath.Last.X, APath.Last.Y])
                APath.Remove(APath.Last);

            UpdatePath(APath);
        }

        /// <summary>
        /// Walks from start to target, each step taking either the sign step (sign dx, sign dy) or
        /// a single step along the longer axis, whichever lands closer to the target. For example,
        /// (0,0) to (3,1) goes (1,1), (2,1), (3,1). It returns false at the first step the move
        /// mask forbids or that lands on a wall, including the target cell, and returns true when
        /// start equals target.
        /// </summary>
        public bool CheckPathForWalls(Point ACoordsFrom, Point ACoordsTo)
        {
            Point LPathDelta = ACoordsTo - ACoordsFrom;
            Point LDelta, LCoordsFrom, LCoordsFromDelta;
            Point LSign = new Point(Math.Sign(LPathDelta.x), Math.Sign(LPathDelta.y));
            Point LFromToNext;
            if (Math.Abs(LPathDelta.x) > Math.Abs(LPathDelta.y))
                LFromToNext = new Point(LSign.x, 0);
            else
                LFromToNext = new Point(0, LSign.y);
            byte LDir = MoveDirection.GetDirectionByOffset(LSign);
            byte LDir2 = MoveDirection.GetDirectionByOffset(LFromToNext);
            bool LPathBlocked;
            bool LResult = true;
            LCoordsFrom = ACoordsFrom;
            while (LCoordsFrom != ACoordsTo)
            {
                LCoordsFromDelta = LCoordsFrom + LSign;
                LDelta = LCoordsFrom + LFromToNext;
                if ((LCoordsFromDelta - ACoordsTo).SqrLength < (LDelta - ACoordsTo).SqrLength)
                {
                    LPathBlocked = (FMoveMask[LCoordsFrom.x, LCoordsFrom.y] & LDir) == 0;
                    LCoordsFrom = LCoordsFromDelta;
                }
                else
                {
                    LPathBlocked = (FMoveMask[LCoordsFrom.x, LCoordsFrom.y] & LDir2) == 0;
                    LCoordsFrom = LDelta;
                }
                if (FWallsMask[LCoordsFrom.x, LCoordsFrom.y] || LPathBlocked)
                {
                    LResult = false;
                    break;
                }
            }
            return LResult;
        }

        /// <summary>
        /// Holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
