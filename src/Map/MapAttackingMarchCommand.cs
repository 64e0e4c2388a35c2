using Injection;
using Net;
using Map;

namespace Map
{
    public class MapAttackingMarchCommand : INetCommand<MapAttackingMarch>
    {
        [Inject]
        private MapMarchManager _mapMarchManager;

        [Inject]
        private MapServerRequest _serverRequest;

        public void Execute(MapAttackingMarch data)
        {
            // Assumes Get returns a manager for this serverId; then asks for a full march list so
            // any supports are loaded too.
            _mapMarchManager.Get(data.serverId).Set(data);
            _serverRequest.mapGetMarches(data.serverId);
        }
    }
}
