/*
 * Restricts movement masks to the playable area chosen by an obstacle count from 0 to 7. The
 * constructor stores a list of rectangular zones in square coordinates for each count.
 * UpdateMoveSquaresMasks builds a temporary mask with 15 inside the zones and ANDs it into the
 * given matrix. UpdateMoveMasks builds one with 255 inside the zones, removes from the zone edge
 * squares the directions that lead out of the zones or off the field, and ANDs that in. Both
 * methods borrow the temporary matrix from ArraysManager and give it back.
 */
using System.Collections.Generic;
using Locations;
using Locations.Battle;

namespace Locations
{
    namespace PathSearchers
    {
        public class FightObstaclesGeodataHelper
        {
            #region Классы для определения кусков геоданных

            private class LocationZone
            {
                /// <summary>
                /// Records the perimeter squares: the left and right columns over the full height,
                /// then the top and bottom rows without their ends, so a 16 by 16 zone lists 60
                /// points, each once when both sizes are at least 2.
                /// </summary>
                public LocationZone(int x, int y, int sizeX, int sizeY)
                {
                    X = x;
                    Y = y;
                    SizeX = sizeX;
                    SizeY = sizeY;
                    Boundary = new List<Point>();
                    //Вычисляем границы
                    int x1 = x;
                    int x2 = x + sizeX - 1;
                    for (int iy = y; iy < y + sizeY; iy++)
                    {
                        Boundary.Add(new Point(x1, iy));
                        Boundary.Add(new Point(x2, iy));
                    }
                    int y1 = y;
                    int y2 = y + sizeY - 1;
                    for (int ix = x + 1; ix < x + sizeX - 1; ix++)
                    {
                        Boundary.Add(new Point(ix, y1));
                        Boundary.Add(new Point(ix, y2));
                    }
                }

                public int X { get; private set; }
                public int Y { get; private set; }
                public int SizeX { get; private set; }
                public int SizeY { get; private set; }
                public List<Point> Boundary { get; private set; }
            }
           
            private class LocationZones : List<LocationZone>
            { }

            private class LocationParts : List<LocationZones>
            { }

            #endregion

            private readonly LocationParts _parts = new LocationParts();
            
            public FightObstaclesGeodataHelper()
            {
                // There is one zone list per obstacle count; an index outside 0 to 7 makes both
                // Update methods throw.
                for (int i = 0; i < 8; i++)
                {
                    _parts.Add(new LocationZones());
                }

                // With no obstacles the zone is the whole 48 by 48 area.
                _parts[0].Add(new LocationZone(0, 0, 48, 48));

                // The zones of one count together form the area; here, a band 48 wide starting at
                // y 16, plus a block above it starting at x 16.
                _parts[1].Add(new LocationZone(0, 16, 48, 32));
                _parts[1].Add(new LocationZone(16, 0, 32, 16));

                _parts[2].Add(new LocationZone(0, 16, 48, 32));
                _parts[2].Add(new LocationZone(32, 0, 16, 16));

                _parts[3].Add(new LocationZone(0, 16, 48, 32));

                _parts[4].Add(new LocationZone(0, 32, 16, 16));
                _parts[4].Add(new LocationZone(16, 16, 32, 32));

                _parts[5].Add(new LocationZone(16, 16, 32, 32));
                
                _parts[6].Add(new LocationZone(16, 32, 32, 16));
                _parts[6].Add(new LocationZone(32, 16, 16, 16));

                // This zone has a height of 32, so it reaches the edge
                // of the field.
                _parts[7].Add(new LocationZone(32, 16, 16, 32));
            }

            /// <summary>
            /// Writes value into every square of each zone; squares outside the zones keep whatever
            /// the matrix already holds.
            /// </summary>
            private static void FillPart(LocationZones zones, TByteMatrix moveSquaresMask, byte value)
            {
                foreach (LocationZone zone in zones)
                {
                    for (int x = zone.X; x < zone.X + zone.SizeX; x++)
                    {
                        for (int y = zone.Y; y < zone.Y + zone.SizeY; y++)
                        {
                            moveSquaresMask[x, y] = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Bitwise AND in place, so m1 can only lose bits.
            /// </summary>
            private static void DoAndForMatrices(TByteMatrix m1, TByteMatrix m2)
            {
                for (int x = 0; x < Location.SIZE; x++)
                {
                    for (int y = 0; y < Location.SIZE; y++)
                    {
                            m1[x, y] &= m2[x, y];
                    }
                }
            }

            public void UpdateMoveSquaresMasks(int obstaclesCount, TByteMatrix moveSquaresMask, ArraysManager arraysManager)
            {
                LocationZones defSquaresMask = _parts[obstaclesCount];
                // The matrix comes from the pool already reset, so squares outside the zones carry
                // that reset value into the AND.
                TByteMatrix mask = arraysManager.GetDefaultByteMatrix(); 
                FillPart(defSquaresMask, mask, 15);
                    
                DoAndForMatrices(moveSquaresMask, mask);
                
                arraysManager.Dispose(mask);
            }

            public void UpdateMoveMasks(int obstaclesCount, TByteMatrix moveMask, ArraysManager arraysManager)
            {
                LocationZones boundaryParts = _parts[obstaclesCount];
                TByteMatrix mask = arraysManager.GetDefaultByteMatrix();
                FillPart(boundaryParts, mask, 255);

                Point point;
                point = new Point();
                foreach (LocationZone boundaryPart in boundaryParts)
                {
                    foreach (Point curPoint in boundaryPart.Boundary)
                    {
                        foreach (OffsetInfo offset in OffsetInfo.Offsets)
                        {
                            point.SetTo(curPoint.x + offset.OffsetX, curPoint.y + offset.OffsetY);
                            // A neighbour counts as blocked when it lies off the field or its mask
                            // value is 0.
                            if (!LocationSizeHelper.SquareInLocation(point) || mask[point.x, point.y] == 0)
                            {
                                // XOR toggles the direction bit: starting from 255, the first
                                // toggle for a square and direction clears it, and a second toggle
                                // of the same pair would set it again.
                                mask[curPoint.x, curPoint.y] ^= offset.Direction;
                            }
                        }
                    }
                }
                
                // moveMask only loses directions here; directions already cleared stay cleared.
                DoAndForMatrices(moveMask, mask);

                arraysManager.Dispose(mask);
            }
        }
    }
}
