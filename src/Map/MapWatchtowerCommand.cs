/*
 * Feeds one watchtower payload to the user's enemy marches first, then to the per-server march
 * managers.
 */
using Injection;
using Map;
using Net;

namespace Map
{
    public class MapWatchtowerCommand : INetCommand<MapWatchtower>
    {
        [Inject]
        private MapMarchManager _mapMarchManager;

        [Inject]
        private MapUserMarchManager _mapUserMarchManager;

        public void Execute(MapWatchtower data)
        {
            _mapUserMarchManager.EnemyMarches.Parse(data);
            _mapMarchManager.Parse(data);
        }
    }
}
