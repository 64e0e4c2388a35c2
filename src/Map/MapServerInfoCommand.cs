/*
 * Hands one server's info to the world manager to update that server's entry.
 */
using Injection;
using Net;

namespace Map
{
    public class MapServerInfoCommand : INetCommand<MapServer>
    {
        [Inject]
        private MapWorldManager _worldManager;

        public void Execute(MapServer data)
        {
            _worldManager.UpdateServer(data);
        }
    }
}
