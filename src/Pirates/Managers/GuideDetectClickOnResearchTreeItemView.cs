/*
 * Once the research tree window link appears, each timer tick looks for the tree item with the
 * given object id. When it is found, polling stops and the arrow points at the item's icon. A
 * click on the item's Button, found on the item or among its children, completes the action. If
 * the linked component is missing, the action completes with false.
 */
using Pirates;
using Pirates.Tutorial;
using Pirates.UI.Views;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnResearchTreeItemView : GuideDetectClickOnTargetAction
    {
        private readonly int _objectId;

        public GuideDetectClickOnResearchTreeItemView(int objectId, UILinkKey key, ArrowDirection rotation, Type skipCommand = null)
            : base(key, rotation, skipCommand)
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

            ResearchTreeItemView item = (_component as ResearchTreeWindowView).GetItemById(_objectId);
            if (null == item)
            {
                return;
            }
            // Polling stops before the button is wired, so the success listener is added only
            // once.
            TimerManager.TICK -= TimerOnTick;

            _btnAction = null == _btnAction ? item.GetComponent<Button>() : _btnAction;
            _btnAction = null == _btnAction ? item.GetComponentInChildren<Button>() : _btnAction;

            ShowArrow(item.Icon);

            _btnAction.onClick.AddListener(SuccessComplete);
        }
    }
}
