/*
 * Applies one march timing update; it is the single-march form of MapMarchesInfoCommand. The
 * active-marches list takes the whole record when it tracks that server. The per-server march
 * manager, if one exists, gets only the remaining and passed times.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapMarchInfoCommand : INetCommand<MapMarchInfo>
    {
        [Inject]
        private MapActiveMarchesManager _manager;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        private MapServerRequest _serversRequest;
        [Inject]
        private MapMarchManager _mapMarchManager;

        public void Execute(MapMarchInfo march)
        {
            if (march.serverId == _manager.ServerId)
            {
                _manager.Set(march);
            }
            var manager = _mapMarchManager.Get(march.serverId);
            if (manager != null)
            {
                manager.UpdateTime(march.marchId, march.remainingTime, march.passedTime);
            }
        }
    }
}
