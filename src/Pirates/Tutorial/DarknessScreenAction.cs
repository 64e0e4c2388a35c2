/*
 * Raises the tutorial blocker's alpha to 0.5 over one second. Do returns true at once when the
 * alpha is already at or above 0.5. Otherwise it starts a tween, returns false and completes when
 * the tween ends. Value, Animate and OnAnimationCompleted are virtual, so subclasses can change
 * the target or the completion.
 */
using DG.Tweening;
using UnityEngine;

namespace Pirates.Tutorial {
    public class DarknessScreenAction : TutorialTweenAction {
        public const float kAlphaValue = 0.5f;
        private const float kDuration = 1.0f;

        protected virtual float Value {
            get { return TutorialManager.BlockerAlpha; }
            set { TutorialManager.BlockerAlpha = value; }
        }

        private object _tweenId;

        public override bool Do() {
            if (Value >= kAlphaValue) {
                return true;
            }

            Animate();

            return false;
        }

        protected virtual void Animate() {
            ProcessTween(DOTween.To(()=> Value, x=> Value = x, kAlphaValue, kDuration).OnComplete(OnAnimationCompleted));
        }

        protected virtual void OnAnimationCompleted() {
            Complete(true);
        }
    }
}
