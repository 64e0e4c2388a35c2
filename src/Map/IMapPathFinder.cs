/*
 * Returns a point array between two map points.
 */
namespace Map
{
    public interface IMapPathFinder
    {
        Point[] Find(Point fromPoint, Point toPoint);
    }
}
