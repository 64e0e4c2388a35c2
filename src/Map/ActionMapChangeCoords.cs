/*
 * Sends the base move to the server and applies it locally. A target server different from the
 * user's current one goes through mapChangeServer, and the same server goes through
 * mapChangeCoords. One unit of the item is then used through ThingsManager, and MapManager moves
 * the base to the new server and coordinates.
 */
using Injection;
using Pirates.Managers.Actions;

namespace Map
{
    public class ActionMapChangeCoords : ActionBase
    {
        [Inject] private MapServerRequest _serverRequest;
        [Inject] private Pirates.Managers.ItemManager _itemManager;
        [Inject] private MapManager _mapManager;
        [Inject] private Pirates.Managers.ThingsManager _thingsManager;
        
        private readonly int _itemId;
        private readonly Point _coords;
        private readonly int _serverId;
        private readonly Common.Data.ItemLevelCount _item;

        public ActionMapChangeCoords(int itemId, int itemLevel, Point coords, int serverId)
        {
            _itemId = itemId;
            _coords = coords;
            _serverId = serverId;
            // The request uses the item's own level and quantity 1.
            _item = new Common.Data.ItemLevelCount(itemId, itemLevel, 1);
        }

        public override bool Do()
        {
            // The two calls take their arguments in different orders. For example, with the user
            // on server 3, target 5 calls mapChangeServer(5, coords, item), while target 3 calls
            // mapChangeCoords(coords, 3, item).
            if (_serverId != _mapManager.UserServerId)
                _serverRequest.mapChangeServer(_serverId, _coords, _item);
            else _serverRequest.mapChangeCoords(_coords, _serverId, _item);
                
            // One unit is used locally, matching the quantity sent in the request, and its level
            // is taken from _item.
            _thingsManager.UseItem(new Pirates.Managers.Item(){ ID=_itemId, Level = _item.level, Quantity = 1});
             _mapManager.MoveBase(_serverId, _coords);

            return base.Do();
        }
    }
}
