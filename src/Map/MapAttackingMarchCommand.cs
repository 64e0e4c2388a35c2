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
            // A march for a server without a manager is skipped, as in MapMarchManager.Parse;
            // otherwise a full march list is asked for so any supports are loaded too.
            var manager = _mapMarchManager.Get(data.serverId);
            if (manager != null)
            {
                manager.Set(data);
                _serverRequest.mapGetMarches(data.serverId);
            }
        }
    }
}
