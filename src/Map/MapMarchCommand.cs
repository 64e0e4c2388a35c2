/*
 * Applies one full march update to the march manager for its server; updates for servers without a
 * manager are dropped.
 */
using Injection;
using Map;
using Net;

namespace Map
{
    public class MapMarchCommand : INetCommand<MapMarchFullInfo>
    {
        [Inject]
        private MapMarchManager _manager;

        public void Execute(MapMarchFullInfo data)
        {
            var manager = _manager.Get(data.serverId);
            if (manager != null)
            {
                manager.Set(data);
            }
        }
    }
}
