/*
 * Once the link appears, each timer tick checks the state of the create troops window's
 * conditional container. On a state change the arrow moves to the matching button: upgrade, the
 * first cause's move-to button, or boost. Leaving UPGRADE after it was reached counts as the click
 * and completes the action. States with no suitable button complete at once.
 */
using Injection;
using Managers;
using Pirates;
using Pirates.Tutorial;
using Pirates.UI;
using Pirates.UI.Views;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnCreateUnitButtonAction : GuideDetectClickOnTargetAction
    {
        [Inject]
        private ITimer _timer;
        
        private InfoUpgardeState _state;
        
        public GuideDetectClickOnCreateUnitButtonAction(UILinkKey key, ArrowDirection rotation, Type skipCommand = null)
            : base(key, rotation, skipCommand)
        {
            // Starting at UNDERFANE means the first tick that finds the view calls ChangeState,
            // unless the view also reports UNDERFANE.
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

        protected override void ShowArrow(Component component)
        {
            base.ShowArrow(component);
            // Arrow auto rotation is switched off after the base ShowArrow, for every target this
            // action points at.
            _guideManager.EnableAutoRotation = false;
        }

        private void TimerOnTick()
        {
            CreateTroopsWindowView view = _uiLinkStorageManager.GetComponent<CreateTroopsWindowView>(_key);
            
            if (null != view && _state != view.ConditionalContainerView.CurrentState)
            {
                ChangeState(view.ConditionalContainerView);
            }
        }

        private void ChangeState(CreateTroopsConditionalContainerView view)
        {
            // Example: if the stored state is UPGRADE and the view moves to UPGRADE_IN_PROGRESS,
            // the arrow hides and the action completes instead of following the new state.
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
                // This calls the base handler directly and bypasses this class's override, which
                // only subscribes to the timer.
                base.OnLinkAdded(view.UpgradeButton);
            }
            else if (_state == InfoUpgardeState.CANT_UPGRADE)
            {
                InfoUpgradeCauseItemView item = view.CausesCollection.Values.FirstOrDefault();
                if (null != item.MoveToButton)
                {
                    base.OnLinkAdded(item.MoveToButton);
                }
                else
                {
                    Complete(true);
                }
            }
            else if (_state == InfoUpgardeState.UPGRADE_IN_PROGRESS && view.BoostUpgradeButton.gameObject.activeInHierarchy)
            {
                base.OnLinkAdded(view.BoostUpgradeButton);
            }
            else
            {
                Complete(true);
            }
        }
    }
}
