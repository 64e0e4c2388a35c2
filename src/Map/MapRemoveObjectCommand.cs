/*
 * Removes one object from a server's grid. It uses the given coordinates, or, when coords is
 * Point.Zero, the first cell whose type and object id match.
 */
using Injection;
using Net;
using System.Linq;

namespace Map
{
    public class MapRemoveObjectCommand : INetCommand<MapRemoveObject>
    {
        [Inject]
        private MapGridManager _gridManager;

        public void Execute(MapRemoveObject data)
        {
            if (data != null)
            {
                var grid = _gridManager.Get(data.serverId);
                if (grid != null)
                {
                    // Point.Zero doubles as "no coordinates", so an object at (0, 0) is also
                    // located by its type and id.
                    if (data.coords == Point.Zero)
                    {
                        // Only the first matching cell is unmapped; nothing happens when no cell
                        // matches.
                        var cell = _gridManager.Get(data.serverId).Cells.FirstOrDefault(c => c.Type == data.type && c.ObjectId == data.id);
                        if (cell != null)
                        {
                            _gridManager.Get(data.serverId).UnMap(cell.Coords);
                        }
                    }
                    else
                    {
                        _gridManager.Get(data.serverId).UnMap(data.coords);
                    }
                }
            }
        }
    }
}
