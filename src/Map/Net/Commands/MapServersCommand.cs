using Injection;
using Net;
using Net.P31;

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
