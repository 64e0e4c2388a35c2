/*
 * Base for data passed to a window; it can carry an action-chain target item.
 */
namespace Pirates.Managers
{
    public abstract class WindowData
    {
        private bool _actionChain;
        private ActionChainWindowItemData _acionTarget;

        public bool ActionChain
        {
            get { return _actionChain; }
        }

        public ActionChainWindowItemData ActionTargetItem
        {
            get { return _acionTarget; }
        }

        public void SetActionChainData(ActionChainWindowItemData targetItem)
        {
            // Once set, ActionChain stays true, even if the target passed is null.
            _acionTarget = targetItem;
            _actionChain = true;
        }
    }
}
