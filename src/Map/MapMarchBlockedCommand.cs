/*
 * Handles a blocked-march message by flagging that march id in the user's own march collection.
 */
using Injection;
using Map;
using Net;

namespace Map
{
    public sealed class MapMarchBlockedCommand : INetCommand<MapBlockedMarch>
    {
        [Inject]
        private MapMarchManager _mapMarchManager;

        public void Execute(MapBlockedMarch data)
        {
            _mapMarchManager.User.BlockMarch(data.marchId);
        }
    }
}
