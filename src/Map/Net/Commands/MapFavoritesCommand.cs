/*
 * Passes the list of saved map favorites to the favorites manager so it can update its data.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapFavoritesCommand : INetCommand<MapFavorites>
    {
        [Inject]
        private MapFavoriteManager _manager;

        public void Execute(MapFavorites data)
        {
            _manager.UpdateData(data.items);
        }
    }
}
