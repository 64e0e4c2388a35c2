/*
 * Checks the player's own storage for a resource count. It queues the deduction when enough is
 * held; otherwise it queues a purchase of that resource with the given path window.
 */
using Injection;
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionCheckAvailableResource : ActionBase
    {
        [Inject]
        private ItemManager _itemStorage;

        [Inject]
        private PlayerProfile _playerProfile;

        private int _resourceId;
        private int _count;
        private PathWindow _path;

        public ActionCheckAvailableResource(int resourceId, int count, PathWindow path = null)
        {
            _resourceId = resourceId;
            _count = count;
            _path = path;
        }

        public override bool Do()
        {
            ItemStorage storage = _itemStorage.GetStorage(_playerProfile.PlayerInfo.UserId);
            if (storage != null)
            {
                var hasResource = storage.GetItemValue(_resourceId, 1);
                if (hasResource >= _count)
                {
                    AddAction(new DecreaseResources(_resourceId, _count, 1));
                    return true;
                }

                // The full count, not the shortfall, goes to the purchase. With 100 needed and 60
                // held, ActionBuyResource receives 100 and no deduction is queued here.
                AddAction(new ActionBuyResource(_resourceId, _count, _path));
            }
            // When there is no storage for the player's user id, nothing is queued and true is
            // returned.
            return true;
        }

        protected override void SuccessCompleteHandler()
        {
            base.SuccessCompleteHandler();
        }

        protected override void CancelCompleteHandler()
        {
            base.CancelCompleteHandler();
        }
    }
}
