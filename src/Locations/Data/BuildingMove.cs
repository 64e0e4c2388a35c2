/*
 * Mutable value that pairs a building's object id with new coordinates. Each CopyFrom overwrites
 * this instance and returns a copy of it after the update. The Point overload changes only the
 * coordinates.
 */
namespace Locations.Data
{
    public struct BuildingMove
    {
        public int objectId;
        public Point coords;

        public BuildingMove(int objectId, Point coords)
        {
            this.objectId = objectId;
            this.coords = coords;
        }
        public BuildingMove CopyFrom(ref BuildingMove move)
        {
            objectId = move.objectId;
            coords = move.coords;
            return this;
        }

        public BuildingMove CopyFrom(ref Point point)
        {
            coords.x = point.x;
            coords.y = point.y;
            return this;
        }
    }
}
