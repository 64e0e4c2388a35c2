/*
 * Removes a march from its server's march manager. When the active-marches list tracks the same
 * server, the march is removed from that list too.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapRemoveMarchCommand : INetCommand<MapRemoveMarch>
    {
        [Inject]
        private MapMarchManager _manager;

        [Inject]
        private MapActiveMarchesManager _activeMarches;

        public void Execute(MapRemoveMarch data)
        {
            if (data != null)
            {
                var manager = _manager.Get(data.serverId);
                // If the server has no march manager, the active-marches list is left unchanged as
                // well.
                if (manager != null)
                {
                    manager.Remove(data.marchId);
                    if (_activeMarches.ServerId == data.serverId)
                    {
                        _activeMarches.Remove(data.marchId);
                    }
                }
            }
        }
    }
}
