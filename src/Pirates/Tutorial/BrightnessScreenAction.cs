/*
 * Fades the tutorial blocker's alpha down to 0 over one second with a DOTween tween. Do returns
 * true at once when the alpha is already at or below 0. Otherwise it starts the tween, returns
 * false and completes the action when the tween ends.
 */
using DG.Tweening;
using UnityEngine;

namespace Pirates.Tutorial {
    public sealed class BrightnessScreenAction : TutorialTweenAction {
        private const float kDuration = 1.0f;
        private const float kAlphaValue = 0.0f;

	    private float Value {
	        get { return TutorialManager.BlockerAlpha; }
	        set { TutorialManager.BlockerAlpha = value; }
	    }

	    public override bool Do() {
            if (Value <= kAlphaValue) {
                return true;
            }

	        Animate();

	        return false;
	    }

	    private void Animate() {
            ProcessTween(DOTween.To(()=> Value, x=> Value = x, kAlphaValue, kDuration).OnComplete(OnAnimationCompleted));
	    }

	    private void OnAnimationCompleted() {
            Complete(true);
	    }
    }
}
