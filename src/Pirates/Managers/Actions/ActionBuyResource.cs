/*
 * Opens the buy-and-use window for one resource, asking for the shortfall between the needed count
 * and the amount held, and completes once the total is reached. A storage change for that resource
 * reaching the needed count closes the window and succeeds. Hiding the window instead succeeds or
 * fails on the amount then held. Both paths unsubscribe both handlers first.
 */
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionBuyResource : ActionBase
    {
        [Injection.Inject]
        private ItemManager _itemManager;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        [Injection.Inject]
        private PlayerProfile _playerProfile;

        private int _resourceId;
        private int _needResourceCount;
        private PathWindow _path;
        private ItemStorage _itemStorage;

        public ActionBuyResource(int resourceId, int needResourceCount, PathWindow path = null)
        {
            _resourceId = resourceId;
            _needResourceCount = needResourceCount;
            _path = path;
        }

        public override bool Do()
        {
            _itemStorage = _itemManager.UserStorage;
            _itemStorage.CHANGE_ITEM += StorageChange;
            var data = new BuyAndUseObjectData
            {
                ResourceID = _resourceId,
                ActionType = global::Types.ItemActionType.AddCrates,
                Title = "buy_resources",
                State = ViewState.None,
                TargetValue = _needResourceCount - _itemStorage.GetItemValue(_resourceId, 1),
            };
            // The overload taking true is used only while some window is current; with no window,
            // the plain overload is used.
            if (_windowsManager.CurrentWindow != WindowId.UNDEFINED)
            {
                _windowsManager.Open(true, WindowId.BUY_AND_USE_OBJECT, data);
            }
            else
            {
                _windowsManager.Open(WindowId.BUY_AND_USE_OBJECT,
                    data);
            }
            
            // Subscribed after Open, so a hide raised during the open call itself is missed.
            _windowsManager.HIDE += OnWindowHide;
            // Returns false; completion comes later through Complete.
            return false;
        }

        private void OnWindowHide(WindowId id)
        {
            if (id == WindowId.BUY_AND_USE_OBJECT)
            {
                _windowsManager.HIDE -= OnWindowHide;
                _itemStorage.CHANGE_ITEM -= StorageChange;

                // Compared at level 1 against the full needed count. With 100 needed, holding 99
                // fails.
                if (_itemStorage.GetItemValue(_resourceId, 1) < _needResourceCount)
                {
                    Complete(false);
                }
                else
                {
                    Complete(true);
                }
            }


            // Cleared on every hide that reaches this handler, even hides of other windows.
            _path = null;

        }

        private void StorageChange(int id, int count)
        {
            // Compares the reported count with the full total. With 100 needed, only a report of
            // 100 or more for this resource completes the action.
            if (id == _resourceId && count >= _needResourceCount)
            {
                _itemStorage.CHANGE_ITEM -= StorageChange;
                _windowsManager.HIDE -= OnWindowHide;
                // HIDE was unsubscribed just before this Close, so OnWindowHide does not complete
                // the action again.
                _windowsManager.Close(WindowId.BUY_AND_USE_OBJECT, false);
                Complete(true);
            }
        }
    }
}
