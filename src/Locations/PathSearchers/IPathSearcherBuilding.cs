/*
 * Read-only view of a building for path searching: identity, level, placement and square size, a
 * separate move size and move position, and building type.
 */
using Locations.Battle;

namespace Locations.PathSearchers
{
    public interface IPathSearcherBuilding
    {
        int ObjectId { get; }        
        int BuildingId { get; }
        int Level { get; }
        Point Position { get; }
        int SquareSize { get; }
        int MoveSize { get; }
        Point MovePosition { get; }
        TBuildingType BuildingType { get; }
    }
}
