/*
 * Plays a looping swipe hint over a target rect. The arrow fades in at the left edge, mid-height,
 * then plays its press frames, slides right by SlidePercent of the width, plays its release
 * frames, fades out and starts over. Each step's OnComplete starts the next step. Every tween is
 * tagged with this mediator as its id, so setting PointTarget kills the whole chain before
 * restarting it on a new rect, or hides the arrow when given null.
 */
using DG.Tweening;
using UnityEngine;

namespace Pirates.UI.Tutorial
{
    public sealed class TutorialSlideArrowMediator : TutorialMediator<TutorialSlideArrowView>
    {
		public float SlidePercent { get; set; }
		private RectTransform _target;
        public RectTransform PointTarget
        {
            set
            {
                // Kills this mediator's tweens without completing them, so no OnComplete fires to
                // carry on the old chain.
                DOTween.Kill(this, false);
                _target = value;
                // Shows or hides only the arrow object, not the whole view; Target must already be
                // attached.
                Target.SetActive(null != _target);
                if (null == _target)
                    return;

                AnimateShow();
            }
        }

		
        public TutorialSlideArrowMediator() : base(true)
        {
			// With 0.25 the arrow slides to a quarter of the target's width.
			SlidePercent = 0.25f;
        }

        private void ProcessTween(Tween tween)
        {
            tween.SetId(this);
        }

        #region Animation

        private void AnimateShow()
        {
            Target.SetActive(true);
            var worldSpacePositions = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so indices 0
            // and 2 are opposite corners.
            _target.GetWorldCorners(worldSpacePositions);
            // x is the left edge and y is the vertical midpoint: corners at y 100 and 300 give
            // 200.
            Target.Arrow.position = new Vector3(worldSpacePositions[0].x, Mathf.Lerp(worldSpacePositions[0].y, worldSpacePositions[2].y, 0.5f));
            Target.Alpha = 0;

            var tween = DOTween.To(
                    () => Target.Alpha,
                    x => Target.Alpha = x,
                    1.0f,
                    0.5f)
                    .OnComplete(OnShowTweenComplete);

            ProcessTween(tween);
        }

        private void OnShowTweenComplete()
        {
            AnimateClickDown();
        }

        private void AnimateClickDown()
        {
            // This tween's 0.5 s length times the step and its OnComplete moves on; meanwhile the
            // AnimationProgress tween below plays the press frames in 0.3 s.
            Tween tween = DOTween.To(
                    () => _timeProgress,
                    x => _timeProgress = x,
                    0.8f,
                    0.5f)
                .OnComplete(OnClickDownTweenComplete);

            ProcessTween(tween);

            tween = DOTween.To(
                () => Target.AnimationProgress,
                x => Target.AnimationProgress = x,
                1.0f,
                0.3f);

            ProcessTween(tween);
        }

        private void OnClickDownTweenComplete()
        {
            AnimateMoveRight();
        }

        private void AnimateMoveRight()
        {
            var worldSpacePositions = new Vector3[4];
            _target.GetWorldCorners(worldSpacePositions);
			// Target x between the left and right edges: with edges at 0 and 400 and SlidePercent
			// 0.25, the arrow moves to 100.
			var position = Mathf.Lerp(worldSpacePositions[0].x, worldSpacePositions[2].x, SlidePercent);

            var tween = Target.Arrow
                .DOMoveX(position, 0.5f)
                .OnComplete(OnMoveRightTweenComplete);

            ProcessTween(tween);
        }

        private void OnMoveRightTweenComplete()
        {
            AnimateClickUp();
        }

        private void AnimateClickUp()
        {
            // Takes _timeProgress from 0.8 to 1.0 over 0.5 s to time the release step, while the
            // frames run back to 0 in 0.2 s.
            Tween tween = DOTween.To(
                () => _timeProgress,
                x => _timeProgress = x,
                1.0f,
                0.5f)
                .OnComplete(OnClickUpTweenComplete);

            ProcessTween(tween);

            tween = DOTween.To(
                () => Target.AnimationProgress,
                x => Target.AnimationProgress = x,
                0.0f,
                0.2f);

            ProcessTween(tween);
        }

        private void OnClickUpTweenComplete()
        {
            AnimateHide();
        }

        private void AnimateHide()
        {
            var tween = DOTween.To(
                    () => Target.Alpha,
                    x => Target.Alpha = x,
                    0.0f,
                    0.5f)
                .OnComplete(OnHideTweenComplete);

            ProcessTween(tween);
        }

        private void OnHideTweenComplete()
        {
            // Restarting from the fade-in makes the hint loop until PointTarget is changed.
            AnimateShow();
        }

        #endregion
        #region Animation parameters process

        private float _timeProgress;

        #endregion
    }
}
