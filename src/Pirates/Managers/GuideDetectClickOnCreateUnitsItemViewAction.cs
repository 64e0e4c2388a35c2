/*
 * Once the troop selection container link appears, each timer tick looks for the unit item with
 * the given object id. When it is found, polling stops and the arrow points at the item. A click
 * on the item's Button, found on the item or among its children, completes the action. If the
 * linked component is missing, the action completes with false.
 */
using Pirates;
using Pirates.Tutorial;
using Pirates.UI;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnCreateUnitsItemViewAction : GuideDetectClickOnTargetAction
    {
        private readonly int _objectId;

        public GuideDetectClickOnCreateUnitsItemViewAction(int objectId, UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {
            _objectId = objectId;
        }

        public override void Dispose()
        {
            base.Dispose();
            TimerManager.TICK -= TimerOnTick;
        }

        protected override void OnLinkAdded(Component component)
        {
            TimerManager.TICK += TimerOnTick;
        }

        private void TimerOnTick()
        {
            if (null == _component)
            {
                Complete(false);
                return;
            }

            CreateUnitsItemView item = (_component as SelectForCreateTroopsContainerView).GetItemById(_objectId);
            if (null == item)
            {
                return;
            }
            TimerManager.TICK -= TimerOnTick;

            // A button that is already set is kept; otherwise the item's own Button is preferred
            // over one in its children.
            _btnAction = null == _btnAction ? item.GetComponent<Button>() : _btnAction;
            _btnAction = null == _btnAction ? item.GetComponentInChildren<Button>() : _btnAction;

            ShowArrow(item);

            _btnAction.onClick.AddListener(SuccessComplete);
        }
    }
}
