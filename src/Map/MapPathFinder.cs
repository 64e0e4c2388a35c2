/*
 * Abstract base for map path finders; subclasses return the points of a route between two map
 * points.
 */
using Injection;

namespace Map {
    public abstract class MapPathFinder : IMapPathFinder {
        public abstract Point[] Find(Point fromPoint, Point toPoint);
    }
}
