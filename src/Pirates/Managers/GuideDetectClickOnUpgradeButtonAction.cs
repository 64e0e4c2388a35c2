/*
 * Each timer tick reads the conditional container of the linked info-upgrade view. By state, it
 * points the arrow at the upgrade button, the first cause's move-to button, or the boost button.
 * Moving off UPGRADE after it was reached counts as the click and completes the action. Other
 * states without a usable button complete at once.
 */
using Injection;
using Managers;
using Pirates;
using Pirates.Tutorial;
using Pirates.UI;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnUpgradeButtonAction : GuideDetectClickOnTargetAction
    {
        [Inject]
        private ITimer _timer;
        
        private InfoUpgardeState _state;
        
        public GuideDetectClickOnUpgradeButtonAction(UILinkKey key, ArrowDirection rotation, Type skipCommand = null)
            : base(key, rotation, skipCommand)
        {
            _state = InfoUpgardeState.UNDERFANE;
        }

        public override void Dispose()
        {
            base.Dispose();
            _timer.TICK -= TimerOnTick;
        }

        protected override void OnLinkAdded(Component component)
        {
            _timer.TICK += TimerOnTick;
        }

        private void TimerOnTick()
        {
            // The linked component is read through the IInfoUpgradeView interface, so any linked
            // component implementing it is accepted.
            IInfoUpgradeView view = (IInfoUpgradeView)_uiLinkStorageManager.GetComponent<UnityEngine.Component>(_key);
            
            if (null != view && _state != view.ConditionalContainerView.CurrentState)
            {
                ChangeState(view.ConditionalContainerView);
            }
        }

        private void ChangeState(InfoUpgradeConditionalContainerView view)
        {
            if (_state == InfoUpgardeState.UPGRADE && _state != view.CurrentState)
            {
                HideArrow();
                Complete(true);
                return;
            }

            _state = view.CurrentState;

            HideArrow();

            if (_state == InfoUpgardeState.UPGRADE)
            {
                base.OnLinkAdded(view.UpgradeButton);
            }
            else if (_state == InfoUpgardeState.CANT_UPGRADE)
            {
                InfoUpgradeCauseItemView item = view.CausesCollection.Values.FirstOrDefault();
                // An empty cause collection, or a first cause without a move-to button, completes
                // the action.
                if (null != item && null != item.MoveToButton)
                {
                    base.OnLinkAdded(item.MoveToButton);
                }
                else
                {
                    Complete(true);
                }
            }
            else if (_state == InfoUpgardeState.UPGRADE_IN_PROGRESS && view.CurrentBuildingLevel > 0 && view.BoostUpgradeButton.gameObject.activeInHierarchy)
            {
                // Boost is pointed at only when the building level is above zero and the boost
                // button is active. Example: an upgrade in progress at building level 0 completes
                // the action instead.
                base.OnLinkAdded(view.BoostUpgradeButton);
            }
            else
            {
                Complete(true);
            }
        }
    }
}
