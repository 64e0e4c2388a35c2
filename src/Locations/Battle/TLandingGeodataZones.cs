/*
 * Decides whether a unit or a spell may be placed at a point on a 3×3 grid of 128-wide zones. A
 * unit's point must lie inside the area, outside the inner building zone, outside the blocked
 * zones and off every trash square. A spell's point only needs to be inside the area and outside
 * the blocked zones. ObstaclesCount chooses how many blocked zones apply, and AddTrash registers
 * trash squares; both affect only checks made after they are set.
 */
using System.Collections.Generic;
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class TLandingGeodataZones
    {
        private const int ZONE_SIZE = 128;
        private const int LANDING_OFFSET = 24;

        private struct TZone
        {
            public int MinX;
            public int MinY;
            public int MaxX;
            public int MaxY;
        }

        private int FObstaclesCount;
        private List<Point> FTrashCoords;
        /// <summary>
        /// The location spans 0 to 383 on both axes.
        /// </summary>
        private readonly TZone LOCATION_ZONE = new TZone { MinX = 0, MinY = 0, MaxX = ZONE_SIZE * 3 - 1, MaxY = ZONE_SIZE * 3 - 1 };
        /// <summary>
        /// The area is shrunk by 24 on each side, to bounds 24 and 359, so units can land only in
        /// the border strip around it.
        /// </summary>
        private readonly TZone BUILDING_ZONE = new TZone { MinX = LANDING_OFFSET, MinY = LANDING_OFFSET, MaxX = ZONE_SIZE * 3 - 1 - LANDING_OFFSET, MaxY = ZONE_SIZE * 3 - 1 - LANDING_OFFSET };
        /// <summary>
        /// Zones are used as a prefix, in this order: the y 0–127 row, the rest of the x 0–127
        /// column, the center, the zone below the center, and last a 24-high strip at the far end
        /// of the x 256–383 column.
        /// </summary>
        private TZone[] NOT_ACCEPTABLE_ZONES =
        {
            new TZone { MinX = 0, MinY = 0, MaxX = ZONE_SIZE - 1, MaxY = ZONE_SIZE - 1 },
            new TZone { MinX = ZONE_SIZE, MinY = 0, MaxX = ZONE_SIZE * 2 -1, MaxY = ZONE_SIZE - 1 },
            new TZone { MinX = ZONE_SIZE * 2, MinY = 0, MaxX = ZONE_SIZE * 3 -1, MaxY = ZONE_SIZE - 1 },

            //Второй ряд нужен когда остается 6
            new TZone { MinX = 0, MinY = ZONE_SIZE, MaxX = ZONE_SIZE - 1, MaxY = ZONE_SIZE * 2 - 1 },
            new TZone { MinX = 0, MinY = ZONE_SIZE * 2, MaxX = ZONE_SIZE - 1, MaxY = ZONE_SIZE * 3 - 1 },

            //Остается 7
            new TZone { MinX = ZONE_SIZE, MinY = ZONE_SIZE, MaxX = ZONE_SIZE * 2 -1, MaxY = ZONE_SIZE * 2 - 1 },

            //Осталось 8
            new TZone { MinX = ZONE_SIZE, MinY = ZONE_SIZE * 2, MaxX = ZONE_SIZE * 2 - 1, MaxY = ZONE_SIZE * 3 - 1 },
            new TZone {
                MinX = ZONE_SIZE * 2,
                MinY = ZONE_SIZE * 3 - LANDING_OFFSET,
                MaxX = ZONE_SIZE * 3 - 1,
                MaxY = ZONE_SIZE * 3 - 1
            }
        };
        /// <summary>
        /// Maps ObstaclesCount to the number of leading zones that are blocked. For example, 0
        /// blocks none and 7 blocks all 8. A value outside 0 to 7 throws IndexOutOfRangeException.
        /// </summary>
        private readonly int[] NOT_ACCEPTABLE_COUNT_BY_OBSTACLES = { 0, 1, 2, 3, 4, 5, 6, 8 };

        #region publicMethods

        public TLandingGeodataZones()
        {
            FObstaclesCount = 0;
            FTrashCoords = new List<Point>();
        }

        public int ObstaclesCount { get { return FObstaclesCount; } set { FObstaclesCount = value; } }

        public void AddTrash(Point ALocationCoords)
        {
            // The location cell is scaled by 8 and offset by (4, 4), so cell (2, 3) is stored as
            // (20, 28).
            FTrashCoords.Add((ALocationCoords * 8) + new Point(4, 4));
        }

        public bool AcceptableUnitLandingPlace(Point ACoords)
        {
            // The checks short-circuit in order, so the trash list is scanned only when every zone
            // check has passed.
            return CheckInsideLocation(ACoords)
                   && CheckOutsideBuildingsZone(ACoords)
                   && CheckOutsizeObstaclesZones(ACoords)
                   && ChechOutsideTrash(ACoords);
        }

        public bool AcceptableSpellLandingPlace(Point ACoords)
        {
            return CheckInsideZone(ACoords, LOCATION_ZONE) && CheckOutsizeObstaclesZones(ACoords);
        }

        #endregion

        #region privateMethods

        private bool CheckInsideZone(Point ACoords, TZone AZone)
        {
            return MathHelper.InRange(ACoords.x, AZone.MinX, AZone.MaxX) && MathHelper.InRange(ACoords.y, AZone.MinY, AZone.MaxY);
        }

        private bool CheckInsideLocation(Point ACoords)
        {
            return CheckInsideZone(ACoords, LOCATION_ZONE);
        }

        private bool CheckOutsideBuildingsZone(Point ACoords)
        {
            return !CheckInsideZone(ACoords, BUILDING_ZONE);
        }

        private bool CheckOutsizeObstaclesZones(Point ACoords)
        {
            for (var i = 0; i < NOT_ACCEPTABLE_COUNT_BY_OBSTACLES[FObstaclesCount]; i++)
            {
                if (CheckInsideZone(ACoords, NOT_ACCEPTABLE_ZONES[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private bool ChechOutsideTrash(Point ACoords)
        {
            foreach (var aCoords in FTrashCoords)
            {
                // Each trash point blocks a square whose bounds run from the point to 7 past it on
                // each axis.
                if (MathHelper.InRange(ACoords.x, aCoords.x, aCoords.x + 8 - 1)
                    && MathHelper.InRange(ACoords.y, aCoords.y, aCoords.y + 8 - 1))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
