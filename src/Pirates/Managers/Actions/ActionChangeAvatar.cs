/*
 * Buys an avatar image. It looks up the item's buy price in the requirement records. If too little
 * is held, it queues a resource spend with the given window as the path. Otherwise it queues the
 * deduction and passes the image id to the callback.
 */
using System;
using Injection;
using Pirates.Records;
using Records;
using Records.Initialization;
using Pirates.Types;


namespace Pirates.Managers.Actions
{
    public class ActionChangeAvatar : ActionBase
    {
        [Inject]
        private RequirementRecordMap _requirementRecordMap;

        [Inject]
        private ThingsManager _thingsManager;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private ItemManager _itemManager;

        private int _id;
        private int _level;
        private int _price;
        private int _windowID;
        private int _imageId;
        private Action<int> _onCompleateHandler;
        private ItemStorage _itemStorage;

        public ActionChangeAvatar(int ID, int Level, int windowID, int imageId, Action<int> onCompleateHanler)
        {
            _id = ID;
            _level = Level;
            _windowID = windowID;
            _imageId = imageId;
            _onCompleateHandler = onCompleateHanler;
        }

        public override bool Do()
        {
            RequirementItemRecord priceResource = GetPrice(_id, _level);
            if (priceResource == null)
            {
                // No price record found: Do returns false with nothing queued.
                return false;
            }

            _itemStorage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
            if (_itemStorage == null)
            {
                // A missing storage returns true with nothing queued and no callback.
                return true;
            }
            var countResourceMoney = _itemStorage.GetItemValue(priceResource.id, 1);
            // With a price of 50 and 30 held, ActionSpendResource is queued and the callback is
            // not invoked in this branch.
            if (countResourceMoney < priceResource.value)
            {
                AddAction(new ActionSpendResource(priceResource.id, priceResource.value, new PathWindow { Id = (WindowId)_windowID }, null));

            }
            else
            {
                AddAction(new DecreaseResources(priceResource.id, priceResource.value, 1));
                // Invoked right after AddAction returns, without waiting for the deduction
                // action's own completion.
                _onCompleateHandler.SafeInvoke(_imageId);
            }

            return true;
        }

        private RequirementItemRecord GetPrice(int id, int level)
        {
            if (_requirementRecordMap == null)
            {
                return null;
            }
            var records = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, id, level);
            // Only the first record of the match is used. A null record set gives a null price.
            var result = records != null ? records.GetFirst() : null;
            return result;
        }

    }
}
