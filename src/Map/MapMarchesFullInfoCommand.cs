/*
 * Applies a batch of full march records one at a time, routing each to the march manager for its
 * serverId.
 */
using Injection;
using Net;
using Map;

namespace Map
{
    public class MapMarchesFullInfoCommand : INetCommand<MapMarchesFullInfo>
    {
        [Inject]
        private MapMarchManager _mapMarchManager;

        public void Execute(MapMarchesFullInfo data)
        {
            foreach (var march in data.marches)
            {
                // Like MapMarchCommand, a march with an unknown serverId is skipped
                // here.
                var manager = _mapMarchManager.Get(march.serverId);
                if (manager == null)
                    continue;
                manager.Set(march);
            }
        }
    }
}
