/*
 * Once the link appears, each timer tick derives a state from the bonus upgrade view. When that
 * state changes, the arrow moves to the matching button: upgrade, the first requirement item, or
 * accelerate. Leaving UPGRADE after it was reached counts as the click and completes the action.
 * States without a usable button complete at once.
 */
using Injection;
using Managers;
using Pirates;
using Pirates.Tutorial;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnResearchSkillAction : GuideDetectClickOnTargetAction
    {
        /// <summary>
        /// These local states are computed from the view's visible parts by GetState rather than
        /// read from the view.
        /// </summary>
        private enum BonusUpgradeState
        {
            UNDERFANE,
            UPGRADE,
            UPGRADE_IN_PROGRESS,
            CANT_UPGRADE
        }

        [Inject]
        private ITimer _timer;

        private BonusUpgradeState _state;

        public GuideDetectClickOnResearchSkillAction(UILinkKey key, ArrowDirection rotation, Type skipCommand = null)
            : base(key, rotation, skipCommand)
        {
            _state = BonusUpgradeState.UNDERFANE;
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
            // The explicit cast throws for a linked component of another type. ChangeState runs
            // only when the derived state differs from the stored one.
            BonusUpgradeView view = (BonusUpgradeView)_uiLinkStorageManager.GetComponent<Component>(_key);
            if (null != view && _state != GetState(view))
            {
                ChangeState(view);
            }
        }

        private void ChangeState(BonusUpgradeView view)
        {
            BonusUpgradeState newState = GetState(view);
            // Example: if the stored state is UPGRADE and the new state is CANT_UPGRADE, the arrow
            // hides and the action completes without moving on to the requirements.
            if (_state == BonusUpgradeState.UPGRADE && _state != newState)
            {
                HideArrow();
                Complete(true);
                return;
            }
            _state = newState;

            HideArrow();

            if (_state == BonusUpgradeState.UPGRADE)
            {
                base.OnLinkAdded(view.UpgradeButton);
            }
            else if (_state == BonusUpgradeState.CANT_UPGRADE)
            {
                // Only the first requirement item is pointed at; with no items, the action
                // completes.
                BonusUpgradeItem item = view.GetItemRequirements().FirstOrDefault();
                if (null != item)
                {
                    base.OnLinkAdded(item.Button);
                }
                else
                {
                    Complete(true);
                }
            }
            else if (_state == BonusUpgradeState.UPGRADE_IN_PROGRESS && view.AccelerateButton.gameObject.activeInHierarchy)
            {
                // Accelerate is pointed at only while its button is active in the hierarchy;
                // otherwise the final branch completes the action.
                base.OnLinkAdded(view.AccelerateButton);
            }
            else
            {
                Complete(true);
            }
        }

        /// <summary>
        /// The checks run in priority order. An active upgrade button wins even if progress or
        /// requirements are also shown, and when none of the checks hold the state is UNDERFANE.
        /// </summary>
        private BonusUpgradeState GetState(BonusUpgradeView view)
        {
            if (view.UpgradeButton.gameObject.activeInHierarchy)
            {
                return BonusUpgradeState.UPGRADE;
            }
            else if (view.ShowResearchProgress)
            {
                return BonusUpgradeState.UPGRADE_IN_PROGRESS;
            }
            else if (view.RequirementsContainerEnabled)
            {
                return BonusUpgradeState.CANT_UPGRADE;
            }
            else
            {
                return BonusUpgradeState.UNDERFANE;
            }
        }
    }
}
