/*
 * Passes the full list of servers to the world manager to update its world.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    class MapServersCommand : INetCommand<MapServers>
    {
        [Inject]
        private MapWorldManager _manager;

        public void Execute(MapServers data)
        {
            _manager.UpdateWorld(data.servers);
        }
    }
}
