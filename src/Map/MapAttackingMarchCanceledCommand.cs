/*
 * Removes a cancelled attacking march from the user's march collection, but only when that
 * collection holds the id.
 */
using Injection;
using Map;
using Net;

namespace Map
{
    public class MapAttackingMarchCanceledCommand : INetCommand<MapCancelAttackingMarch>
    {
        [Inject]
        private MapMarchManager _mapMarchManager;

        public void Execute(MapCancelAttackingMarch data)
        {
            // Only the user collection is looked at; the message carries no serverId to route by.
            if (_mapMarchManager.User.Get(data.id) != null)
            {
                _mapMarchManager.User.Remove(data.id);
            }
        }
    }
}
