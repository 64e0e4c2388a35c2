/*
 * Bounds checks, both inclusive, for square indices from 0 to Location.SIZE - 1 and for finer
 * coordinates from 0 to Location.COORDS_SIZE - 1.
 */
namespace Locations
{
    namespace PathSearchers
    {
        internal class LocationSizeHelper
        {
            /// <summary>
            /// An index equal to Location.SIZE already counts as outside.
            /// </summary>
            public static bool SquareInLocation(int x, int y)
            {
                return MathHelper.InRange(x, 0, Location.SIZE - 1) && MathHelper.InRange(y, 0, Location.SIZE - 1);
            }

            public static bool SquareInLocation(Point coords)
            {
                return SquareInLocation(coords.x, coords.y);
            }

            public static bool CoordsInLocation(Point point)
            {
                return MathHelper.InRange(point.x, 0, Location.COORDS_SIZE - 1) && MathHelper.InRange(point.y, 0, Location.COORDS_SIZE - 1);
            }
        }
    }
}
