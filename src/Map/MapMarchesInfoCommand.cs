/*
 * Applies a batch of march timing updates. Each march can reach two places: the active-marches
 * list, which takes the whole record when it tracks that server, and the per-server march manager,
 * which only gets the new remaining and passed times.
 */
using Injection;
using Net;
using Map;

namespace Map
{
    public class MapMarchesInfoCommand : INetCommand<MapMarchesInfo>
    {
        [Inject]
        private MapActiveMarchesManager _marchManager;

        [Inject]
        private MapMarchManager _mapMarchManager;

        public void Execute(MapMarchesInfo data)
        {
            foreach (var march in data.marches)
            {
                if (_marchManager.ServerId == march.serverId)
                {
                    _marchManager.Set(march);
                }
                var manager = _mapMarchManager.Get(march.serverId);
                if (manager != null)
                {
                    manager.UpdateTime(march.marchId, march.remainingTime, march.passedTime);
                }
            }
        }
    }
}
