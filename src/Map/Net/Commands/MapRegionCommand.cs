/*
 * Applies a region's users, NPCs and deposits to that server's grid; regions for servers without a
 * grid are dropped.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapRegionCommand : INetCommand<MapRegion>
    {
        [Inject]
        private MapGridManager _gridManager;

        public void Execute(MapRegion data)
        {
            var grid = _gridManager.Get(data.serverId);
            if (grid != null)
            {
                grid.UpdateRegion(data);
            }
        }
    }
}
