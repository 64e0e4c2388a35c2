/*
 * Once the building shop window link appears, each timer tick searches it for the shop item with
 * the given object id. When the item is found, polling stops, the arrow points at the item's build
 * button and a click completes the action. The button used is the build button if it is a Button,
 * otherwise a Button on the item, otherwise one among its children. If the linked component is
 * missing, the action completes with false.
 */
using Pirates.Tutorial;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnBuildingShopAction : GuideDetectClickOnTargetAction
    {
        private readonly int _objectId;

        public GuideDetectClickOnBuildingShopAction(int objectId, UILinkKey key, ArrowDirection rotation, Type skipCommand = null)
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

            Views.BuildingShopItemView item = (_component as UI.Views.BuildingsShopWindowView).GetItemById(_objectId);
            if (null == item)
            {
                return;
            }

            TimerManager.TICK -= TimerOnTick;
            _btnAction = item.BuildButton as Button;
            _btnAction = null == _btnAction ? item.GetComponent<Button>() : _btnAction;
            _btnAction = null == _btnAction ? item.GetComponentInChildren<Button>() : _btnAction;

            ShowArrow(item.BuildButton);

            _btnAction.onClick.AddListener(SuccessComplete);
        }
    }
}
