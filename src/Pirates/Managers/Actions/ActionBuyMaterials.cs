/*
 * Opens the buy-and-use window for crates of one item type with a target count, and completes once
 * enough of one item id is held. It can finish in two ways. A storage change for that item
 * reaching the needed count closes the window and succeeds. Hiding the window succeeds or fails
 * depending on the stored amount. Each path unsubscribes both handlers before it completes.
 */
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;
using Types;
namespace Pirates.Managers.Actions
{
    public class ActionBuyMaterials : ActionBase
    {
        [Injection.Inject]
        private ItemManager _itemManager;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        [Injection.Inject]
        private PlayerProfile _playerProfile;

        private int _itemId;
        private global::Types.ItemTypes _itemTypes;
        private int _needResourceCount;
        private PathWindow _path;
        private ItemStorage _itemStorage;

        public ActionBuyMaterials(int itemId, global::Types.ItemTypes itemTypes, int needResourceCount, PathWindow path = null)
        {
            _itemId = itemId;
            _itemTypes = itemTypes;
            _needResourceCount = needResourceCount;
            _path = path;
        }

        public override bool Do()
        {
            _itemStorage = _itemManager.UserStorage;
            _itemStorage.CHANGE_ITEM += StorageChange;
            _windowsManager.Open(WindowId.BUY_AND_USE_OBJECT,
                new BuyAndUseObjectData
                {
                    ResourceID = -1,
                    ItemType = _itemTypes,
                    ActionType = ItemActionType.AddCrates,
                    Title = "buy_resources",
                    State = ViewState.None,
                    TargetValue = _needResourceCount,
                }, _path);
            // HIDE is subscribed only after Open returns, so a hide raised during the open call is
            // not seen.
            _windowsManager.HIDE += OnWindowHide;
            // Returns false; the outcome is reported later through Complete from one of the two
            // handlers.
            return false;
        }

        private void OnWindowHide(WindowId id)
        {
            if (id == WindowId.BUY_AND_USE_OBJECT )
            {
                _windowsManager.HIDE -= OnWindowHide;
                _itemStorage.CHANGE_ITEM -= StorageChange;

                // Read at level 1. With 5 needed, holding 4 fails and holding 5 succeeds.
                if (_itemStorage.GetItemValue(_itemId, 1) < _needResourceCount)
                {
                    Complete(false);
                }
                else
                {
                    Complete(true);
                }
            }
            // Cleared on every hide that reaches this handler, including hides of other windows.
            _path = null;
        }

        private void StorageChange(int id, int count)
        {
            // count is compared with the whole needed total, not a shortfall. With 5 needed, a
            // change reporting 5 for this item completes the action.
            if (id == _itemId && count >= _needResourceCount)
            {
                _itemStorage.CHANGE_ITEM -= StorageChange;
                _windowsManager.HIDE -= OnWindowHide;
                // HIDE is already unsubscribed when the window closes here, so OnWindowHide cannot
                // complete the action a second time.
                _windowsManager.Close(WindowId.BUY_AND_USE_OBJECT, false);
                Complete(true);
            }
        }
    }
}
