/*
 * Moves the base to new coordinates using an item, and buys that item first when the user holds
 * none of it. If the storage count for the item id and level is positive, it queues
 * ActionMapChangeCoords directly. Otherwise it queues ActionBuyAndUseItem with two callbacks: the
 * first queues ActionMapChangeCoords and the second does nothing.
 */
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using UnityEngine;
using ItemManager = Pirates.Managers.ItemManager;

namespace Map
{
    public class ActionMapBuyAndUseChangeCoords : ActionBase
    {
        [Inject] private ItemManager _itemManager;

        private readonly int _itemId;
        private readonly int _itemLevel;
        private readonly Point _coords;
        private readonly int _serverId;

        public ActionMapBuyAndUseChangeCoords(int itemId, int itemLevel, Point coords, int serverId)
        {
            _itemId = itemId;
            _itemLevel = itemLevel;
            _coords = coords;
            _serverId = serverId;
        }

        public override bool Do()
        {
            // With item id 0 nothing is queued, yet Do still returns true.
            if (_itemId != 0)
            {
                var count = _itemManager.UserStorage.GetItemValue(_itemId, _itemLevel);

                if (count <= 0)
                {
                    // The move is queued from inside the first callback, so it is added only when
                    // that callback runs; the empty second callback leaves the base where it is.
                    _actionManager.AddAction(() =>
                    {
                        _actionManager.AddAction(new ActionMapChangeCoords(_itemId, _itemLevel, _coords, _serverId));
                    }, () =>
                    {
                        return;
                    }, new ActionBuyAndUseItem(_itemId, _itemLevel, (int)WindowId.UNDEFINED));
                }
                else
                {
                    _actionManager.AddAction(new ActionMapChangeCoords(_itemId, _itemLevel, _coords, _serverId));
                }
            }

            return true;
        }
    }
}
