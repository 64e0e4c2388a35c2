/*
 * Path finder that does no routing: every path is the start point followed by the end point, a
 * straight two-point line.
 */
using Injection;
using Pirates.Managers;

namespace Map {
    public class MapLinearPathFinder : MapPathFinder {
        [Inject] private MapGridManager _gridManager;

        public override Point[] Find(Point fromPoint, Point toPoint) {
            return new Point[] { fromPoint, toPoint };
        }
    }
}
