/*
 * Checks that the user's storage holds the record's value of its item id at level 1. If it does,
 * the deduction is queued; otherwise the action completes with failure.
 */
using Injection;
using Pirates.Records;
using Pirates.UI.WindowsData;


namespace Pirates.Managers.Actions
{
    public class ActionCheckAvailableItem : ActionBase
    {
        [Inject]
        private ItemManager _itemStorage;

        [Inject]
        protected IWindowsManager _windowsManager;

        private RequirementItemRecord _item;

        public ActionCheckAvailableItem(RequirementItemRecord item)
        {
            _item = item;
        }

        public override bool Do()
        {
            var storage = _itemStorage.UserStorage;
            if (storage == null)
            {
                // With no user storage, Do returns true with nothing queued and no Complete call.
                return true;
            }
            var hasResource = storage.GetItemValue(_item.id, 1);
            // Inclusive: a value of 10 with exactly 10 held passes.
            if (hasResource >= _item.value)
            {
                AddAction(new DecreaseResources(_item.id, _item.value, 1));
                return true;
            }

            // When short, the action fails with nothing queued.
            Complete(false);
            return true;
        }
    }
}
