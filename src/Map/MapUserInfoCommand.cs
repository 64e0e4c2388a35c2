/*
 * Forwards the user's map info to MapManager.UpdateMap.
 */
using Injection;
using Net;

namespace Map
{
    public class MapUserInfoCommand : INetCommand<MapUserInfo>
    {
        [Inject]
        private MapManager _mapManager;

        public void Execute(MapUserInfo data)
        {
            _mapManager.UpdateMap(data);
        }
    }
}
