/*
 * A click-on-target step reduced to a pointing arrow. When the target link appears, the blocker
 * and the point and detect highlights are removed and the arrow is aimed at the component. The
 * step then completes on the first Timer tick during which any key or mouse button is held.
 */
using Pirates.Managers;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class TutorialShowArrowAction : TutorialDetectClickOnTargetAction
    {
        public TutorialShowArrowAction(UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {

        }

        public override void Dispose()
        {
            base.Dispose();

            // Removing a handler that was never attached is harmless, so this runs even if the
            // link never appeared.
            Timer.TICK -= TimerOnTick;
        }

        protected override float Value
        {
            // Fixed at 1; the setter ignores writes.
            get { return 1f; }
            set { }
        }

        protected override void OnLinkAdded(Component component)
        {
            base.OnLinkAdded(component);

            TutorialManager.HideBlocker();
            TutorialManager.PointTarget = null;
            TutorialManager.DetectTarget = null;
            TutorialManager.ArrowTarget = component;
            Timer.TICK += TimerOnTick;
        }

        private void TimerOnTick()
        {
            if(Input.anyKey)
                Complete(true);
        }
    }
}
