/*
 * Builds lookup tables for path searching and building placement and caches them, so each table is
 * computed only once. The constructor fills two fixed tables: the set directions for every byte
 * mask, and the square offsets from -12 to 12 sorted by distance. Per-size move masks and
 * per-size-and-radius building data are built lazily on first request and stored in dictionaries
 * keyed by the size, or by the size shifted left 16 bits and combined with the radius.
 * GetBoundaryNearest only reads the building data, so GetBuildingAddMask or
 * GetAttackSquarePositions must first build it for the same size and radius.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Locations;
using Locations.Battle;

namespace Locations
{
    namespace PathSearchers
    {
        /// <summary>
        /// Squares around a building of BuildingSize squares that lie within Radius of it, each
        /// with a mask of the entry points that fall in range; SearchData grows by one element for
        /// each square added.
        /// </summary>
        public class BuildingAddMasks
        {
            public byte Radius;
            public byte BuildingSize;
            public SearchSquare[] SearchData = new SearchSquare[0];
        }

        public class BuildingsMasksInfo
        {
            /// <summary>
            /// For each bit mask from 0 to 255, lists the directions whose bits are set, or a
            /// single 0 if none are.
            /// </summary>
            private readonly byte[][] FDirectionsByMasks;
            
            /// <summary>
            /// Both move-mask dictionaries are keyed by size and are always filled together by
            /// InitializeMoveMasks.
            /// </summary>
            private readonly Dictionary<int, TByteMatrix> FMoveFromSquareMasks;
            private readonly Dictionary<int, TByteMatrix> FMoveOnSquareMasks;
            /// <summary>
            /// Keyed by (size &lt;&lt; 16) | radius and always written together with
            /// FBoundaryNearest.
            /// </summary>
            private readonly Dictionary<int, BuildingAddMasks> FBuildingAddMasks;
            /// <summary>
            /// For each square of the search grid, holds the square itself followed, for boundary
            /// squares, by the neighbouring boundary squares; indexed through GetBoundaryIndex, and
            /// null where no square was kept.
            /// </summary>
            private readonly Dictionary<int, SearchSquare[][]> FBoundaryNearest;
            /// <summary>
            /// Offsets in a 25 by 25 window sorted by squared length, shared by every caller of
            /// GetSquaresOrderedByDist.
            /// </summary>
            private readonly List<Point> FSquaresOrderedByDist;

            public BuildingsMasksInfo()
            {
                FMoveFromSquareMasks = new Dictionary<int, TByteMatrix>();
                FMoveOnSquareMasks = new Dictionary<int, TByteMatrix>();
                FBuildingAddMasks = new Dictionary<int, BuildingAddMasks>();
                FBoundaryNearest = new Dictionary<int, SearchSquare[][]>();
                
                // With 256 entries every byte mask from 0 to 255 has its own entry.
                FDirectionsByMasks = new byte[256][];
                for (int i = 0; i < FDirectionsByMasks.Length; i++)
                {
                    int count = 0;
                    // Allocated at full length, then trimmed by Array.Resize below once the number
                    // of matching directions is known.
                    FDirectionsByMasks[i] = new byte[MoveDirection.ALL_DIRECTIONS.Length];
                    foreach (byte direction in MoveDirection.ALL_DIRECTIONS)
                    {
                        if ((i & direction) != 0)
                        {
                            FDirectionsByMasks[i][count] = direction;
                            count++;
                        }
                    }
                    // A mask with no direction bits gets a single 0, so the array is never empty
                    // and GetDirectionsByMask never takes a remainder by zero.
                    if (count == 0)
                    {
                        FDirectionsByMasks[i][count] = 0;
                        count++;
                    }
                    Array.Resize(ref FDirectionsByMasks[i], count);
                }

                FSquaresOrderedByDist = new List<Point>();
                for (int x = -12; x <= 12; x++)
                {
                    for (int y = -12; y <= 12; y++)
                    {
                        FSquaresOrderedByDist.Add(new Point(x, y));
                    }
                }
                // The comparer returns a difference of squared lengths, at most 288 here, so it
                // cannot overflow; List.Sort is not stable, so points at equal distance have no
                // fixed order.
                FSquaresOrderedByDist.Sort((left, right) => left.SqrLength - right.SqrLength);
            }

            #region Методы вытаскивания масок из менеджера

            public TByteMatrix GetMoveFromSquareMask(byte size)
            {
                TByteMatrix result;
                if (!FMoveFromSquareMasks.TryGetValue(size, out result))
                {
                    // Builds both the from-square and the on-square masks, so whichever getter
                    // runs first also fills the other dictionary.
                    InitializeMoveMasks(size);
                    result = FMoveFromSquareMasks[size];
                }
                return result;
            }

            public TByteMatrix GetMoveOnSquareMask(byte size)
            {
                TByteMatrix result;
                if (!FMoveOnSquareMasks.TryGetValue(size, out result))
                {
                    InitializeMoveMasks(size);
                    result = FMoveOnSquareMasks[size];
                }
                return result;
            }

            public BuildingAddMasks GetBuildingAddMask(byte size, byte radius)
            {
                BuildingAddMasks result;
                // The radius is a byte, so it stays in the low 16 bits and each size and radius
                // pair gets its own key; size 2 and radius 24 give 131096.
                if (!FBuildingAddMasks.TryGetValue((size << 16) | radius, out result))
                {
                    InitializeBuildingsMasks(size, radius);
                    result = FBuildingAddMasks[(size << 16) | radius];
                }
                return result;
            }

            /// <summary>
            /// Builds nothing itself: it throws when the pair was never initialized, throws an
            /// index error when x or y lies outside the grid because GetBoundaryIndex then returns
            /// -1, and returns null for a grid square that holds no search square.
            /// </summary>
            public SearchSquare[] GetBoundaryNearest(int size, byte radius, int x, int y)
            {
                SearchSquare[][] boundaryNearest;
                int sizeAndRange = (size << 16) | radius;
                if (FBoundaryNearest.TryGetValue(sizeAndRange, out boundaryNearest))
                {
                    int index = GetBoundaryIndex(size, radius, x, y);
                    return boundaryNearest[index];
                }
                throw new Exception(String.Format("BuildingsMasksInfo.GetBoundaryNeares: Point hasn't boundary nearest: Size:{0}, Range:{1}, X:{2}, Y:{3}", size, radius, x, y));
            }

            public byte GetAttackSquarePositions(int ASize, int ARadius, int AX, int AY)
            {
                //Если маски по размеру и радиусу отсутствуют - инициализируем наборе
                if (!FBuildingAddMasks.ContainsKey((ASize << 16) | ARadius))
                {
                    InitializeBuildingsMasks((byte)ASize, (byte)ARadius);
                }

                // Stays 0 when the point is off the grid or no square was kept there.
                byte LResult = 0;
                SearchSquare[][] LBoundaryNearest;
                if (FBoundaryNearest.TryGetValue((ASize << 16) | ARadius, out LBoundaryNearest))
                {
                    int LIdx = GetBoundaryIndex(ASize, (byte)ARadius, AX, AY);
                    if (LIdx >= 0 && LIdx < Length(LBoundaryNearest))
                    {
                        SearchSquare[] LSquares = LBoundaryNearest[LIdx];
                        if (Length(LSquares) > 0)
                        {
                            // Element 0 of every filled slot is the square itself, so this is that
                            // square's entry mask.
                            LResult = LSquares[0].Mask;
                        }
                    }
                }
                return LResult;
            }

            /// <summary>
            /// Picks one of the directions set in mask; rand must not be negative, or the remainder
            /// and thus the index would be negative. For a mask with three directions set and rand
            /// 7, the index is 7 % 3 = 1.
            /// </summary>
            public byte GetDirectionsByMask(byte mask, int rand)
            {
                int index = rand % FDirectionsByMasks[mask].Length;
                return FDirectionsByMasks[mask][index];
            }

            public List<Point> GetSquaresOrderedByDist()
            {
                // Returns the shared list itself, so a caller that changes it changes it for every
                // other caller.
                return FSquaresOrderedByDist;
            }
            #endregion

            #region Методы инициализации масок
            /// <summary>
            /// Each cell holds a bit mask; edge cells get fixed masks, and each corner gets the
            /// union of the two edges that meet there, for example 206 | 87 = 223 and 12 | 5 = 13.
            /// </summary>
            private void InitializeMoveMasks(byte ASize)
            {
                //Заполняем маску возможного выхода юнита из клетки
                TByteMatrix result = new TByteMatrix(ASize, ASize);
                // Covers every x for y from 1 to size-2; the edge loop then overwrites x = 0 and x
                // = size-1, while the rows y = 0 and y = size-1 are set only by the edge loop and
                // the corner lines.
                for (sbyte x = 0; x <= ASize - 1; x++)
                {
                    for (sbyte y = 1; y <= ASize - 2; y++)
                    {
                        result[x, y] = 255;
                    }
                }
                for (sbyte x = 1; x <= ASize - 2; x++)
                {
                    result[0, x] = 206;
                    result[ASize - 1, x] = 61;
                    result[x, 0] = 87;
                    result[x, ASize - 1] = 171;
                }
                // For size 1 all four corner lines write cell [0,0], so it ends as 191 from the
                // last one; for size 2 both loops are empty and only these corners are set.
                result[0, 0] = 223;
                result[0, ASize - 1] = 239;
                result[ASize - 1, 0] = 127;
                result[ASize - 1, ASize - 1] = 191;
                // Add throws on a duplicate key, so this method may run only when the size is
                // absent from both dictionaries.
                FMoveFromSquareMasks.Add(ASize, result);

                //Заполняем маску возможного входа юнита из клетки
                result = new TByteMatrix(ASize, ASize);
                for (sbyte x = 0; x <= ASize - 1; x++)
                {
                    for (sbyte y = 0; y <= ASize - 1; y++)
                    {
                        result[x, y] = 15;
                    }
                }
                for (sbyte x = 1; x <= ASize - 2; x++)
                {
                    result[0, x] = 12;
                    result[ASize - 1, x] = 3;
                    result[x, 0] = 5;
                    result[x, ASize - 1] = 10;
                }
                result[0, 0] = 13;
                result[0, ASize - 1] = 14;
                result[ASize - 1, 0] = 7;
                result[ASize - 1, ASize - 1] = 11;
                FMoveOnSquareMasks.Add(ASize, result);
            }

            private void InitializeBuildingsMasks(byte ASize, byte ARadius)
            {
                SearchSquare[][] LBoundaryNearest = null;
                List<Point> LPointsInRange = new List<Point>();
                BuildingAddMasks LResult = new BuildingAddMasks()
                {
                    BuildingSize = ASize,
                    Radius = ARadius
                };

                // True when ACoords lies within ARange of the rectangle from AMinCoords to
                // AMaxCoords: the point is clamped into the rectangle, and the squared distance to
                // the clamped point is compared with the squared range, so a point inside the
                // rectangle gives 0.
                Func<Point, Point, Point, int, bool> LFitInRange = (ACoords, AMinCoords, AMaxCoords, ARange) =>
                {
                    Point LNearest = new Point(
                        MathHelper.EnsureRange(ACoords.x, AMinCoords.x, AMaxCoords.x),
                        MathHelper.EnsureRange(ACoords.y, AMinCoords.y, AMaxCoords.y)
                    );
                    return (LNearest - ACoords).SqrLength <= MathHelper.Sqr(ARange);
                };

                // A square is on the boundary when any of its eight neighbours was not kept as in
                // range.
                Func<Point, bool> LCoordsIsBoundary = (ACoords) =>
                {
                    return
                        !LPointsInRange.Contains(new Point(ACoords.x + 1, ACoords.y)) ||
                        !LPointsInRange.Contains(new Point(ACoords.x, ACoords.y + 1)) ||
                        !LPointsInRange.Contains(new Point(ACoords.x, ACoords.y - 1)) ||
                        !LPointsInRange.Contains(new Point(ACoords.x - 1, ACoords.y)) ||
                        !LPointsInRange.Contains(new Point(ACoords.x + 1, ACoords.y + 1)) ||
                        !LPointsInRange.Contains(new Point(ACoords.x + 1, ACoords.y - 1)) ||
                        !LPointsInRange.Contains(new Point(ACoords.x - 1, ACoords.y + 1)) ||
                        !LPointsInRange.Contains(new Point(ACoords.x - 1, ACoords.y - 1));
                };

                //Подготавливаем координаты
                Point LSecondOffset;
                // A building larger than one square gets a 4-unit inset on each side of its
                // rectangle; a one-square building uses its full rectangle.
                switch (ASize)
                {
                    case 1:
                        LSecondOffset = new Point(0, 0);
                        break;
                    default:
                        LSecondOffset = new Point(4, 4);
                        break;
                }
                Point LMinBuildingCoords = LSecondOffset;
                // The rectangle's far corner is size times Location.SQUARE_SIZE, minus the inset.
                Point LMaxBuildingCoords = new Point(ASize, ASize) * Location.SQUARE_SIZE - LSecondOffset;

                //Ищем подходящие для строительства точки
                for (int x = -ARadius / 8 - 1; x <= ASize + ARadius / 8 + 1; x++)
                {
                    // The scan extends radius / 8 + 1 squares beyond each side of the building.
                    for (int y = -ARadius / 8 - 1; y <= ASize + ARadius / 8 + 1; y++)
                    {
                        byte LMask = 0;
                        foreach (byte LEntry in MoveSquareEntrie.ALL_ENTRIES)
                        {
                            // Computes the sample point for each entry as the square's corner at 8
                            // units per square, plus 4 units per step of the entry's offset, plus
                            // 2; for square (1,0) and an entry offset of (0,0) this gives (10,2).
                            Point LCoords = new Point(x, y) * 8 + MoveSquareEntrie.GetOffsetBySquareType(LEntry) * 4 + new Point(2, 2);
                            if (LFitInRange(LCoords, LMinBuildingCoords, LMaxBuildingCoords, ARadius))
                            {
                                LMask |= LEntry;
                            }
                        }
                        // Only squares with at least one entry in range are kept, and their
                        // coordinates are copied into LPointsInRange for the boundary test.
                        if (LMask != 0)
                        {
                            SearchSquare LPoint = new SearchSquare(x, y, LMask);
                            int LIndex = LResult.SearchData.Length + 1;
                            Array.Resize(ref LResult.SearchData, LIndex);
                            LResult.SearchData[LIndex - 1] = LPoint;
                            LPointsInRange.Add(LPoint.Coords);
                        }
                    }
                }

                //Выставляем граничные точки
                foreach (SearchSquare LPoint in LResult.SearchData)
                {
                    if (LCoordsIsBoundary(LPoint.Coords))
                    {
                        LPoint.IsBoundary = true;
                    }
                }

                //Инициализируем набор для быстрого воссоздания области перемещения здания для каждой граничной точки
                SetLength(ref LBoundaryNearest, MathHelper.Sqr(ASize + 2 + ARadius / 8 * 2));
                // There is one slot per grid square, with a grid side of size + 2 + 2 * (radius /
                // 8), so size 2 and radius 16 give an 8 by 8 grid with 64 slots.
                foreach (SearchSquare LSearchSquare in LResult.SearchData)
                {
                    int LDataIdx = GetBoundaryIndex(ASize, ARadius, LSearchSquare.X, LSearchSquare.Y);
                    // Every kept square's slot starts with the square itself at index 0, which
                    // GetAttackSquarePositions reads.
                    SetLength(ref LBoundaryNearest[LDataIdx], 1);
                    LBoundaryNearest[LDataIdx][0] = LSearchSquare;
                    if (LSearchSquare.IsBoundary)
                    {
                        foreach (SearchSquare LNearestPoint in LResult.SearchData)
                        {
                            if (LNearestPoint.IsBoundary)
                            {
                                if ((LNearestPoint.X != LSearchSquare.X) || (LNearestPoint.Y != LSearchSquare.Y))
                                {
                                    // A squared distance of at most 2 means both coordinates
                                    // differ by at most 1, so only the eight neighbours qualify.
                                    if ((LSearchSquare.Coords - LNearestPoint.Coords).SqrLength <= 2)
                                    {
                                        int LListIdx = LBoundaryNearest[LDataIdx].Length + 1;
                                        SetLength(ref LBoundaryNearest[LDataIdx], LListIdx);
                                        LBoundaryNearest[LDataIdx][LListIdx - 1] = LNearestPoint;
                                    }
                                }
                            }
                        }
                    }
                }

                //Сохраняем данные в массивы
                FBoundaryNearest.Add((ASize << 16) | ARadius, LBoundaryNearest);
                // Both dictionaries gain the key together; Add throws on a repeat, which is why
                // the callers check for the key first.
                FBuildingAddMasks.Add((ASize << 16) | ARadius, LResult);
            }
            #endregion

            #region Вспомогательные методы
            /// <summary>
            /// Treats null as length 0, since grid slots with no square stay null.
            /// </summary>
            private int Length(Array array)
            {
                return (array == null) ? 0 : array.Length;
            }

            /// <summary>
            /// A null array is allocated fresh; otherwise Array.Resize keeps the existing elements.
            /// </summary>
            private void SetLength<T>(ref T[] array, int newLength) 
            {
                if (array == null)
                    array = new T[newLength];
                else
                    Array.Resize(ref array, newLength);
            }

            /// <summary>
            /// Maps grid coordinates to a row-major slot with x as the row, or returns -1 outside
            /// the grid. If radius / Location.SQUARE_SIZE is 2 and size is 2, the grid runs from -3
            /// to 4 with side 8, so (-3,-3) maps to 0 and (4,4) maps to 63.
            /// </summary>
            private int GetBoundaryIndex(int size, byte radius, int x, int y)
            {
                int LRange = - 1 - radius / Location.SQUARE_SIZE;
                int LLength = size + 2 + radius / Location.SQUARE_SIZE * 2;

                if (!MathHelper.InRange(x, LRange, LRange + LLength - 1) || !MathHelper.InRange(y, LRange, LRange + LLength - 1))
                    return -1;
 
                return LLength * (x - LRange) + (y - LRange);
            }
            #endregion
        }
    }
}
