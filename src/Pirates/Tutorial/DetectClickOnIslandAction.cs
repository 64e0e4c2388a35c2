/*
 * Darkened-screen tutorial step that waits for a tap on a circle at the screen centre. It
 * completes only when both the darkness animation has finished and the circle has been clicked, in
 * either order. Each of these events sets its own flag and then calls CheckOnClose.
 */
using DG.Tweening;
using Pirates.Managers;
using Pirates.UI.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Tutorial
{
    public sealed class DetectClickOnIslandAction: DarknessScreenAction
    {
        private const float kIslandSize = 190f;

        private bool _isAnimationCompleted;
        private bool _isActionClicked;
        private TutorialElementsMediator _mediator;
        private TutorialCircleView _circle;
        private readonly int _rotation;

        public DetectClickOnIslandAction(ArrowDirection rotation)
        {
            _rotation = (int) rotation;
        }

        public override void Dispose()
        {
            base.Dispose();

            if(null != _circle)
            {
                _circle.BTN_CLICKED -= OnBtnClicked;
            }

            if(null != _mediator)
            {
                _mediator.Hide();
                _mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
            }
        }
     
        public override bool Do()
        {
            // The base Do's return value is taken to mean the animation has already finished. If
            // it is false, OnAnimationCompleted sets the flag later.
            _isAnimationCompleted = base.Do();
            _isActionClicked = false;

            _mediator = TutorialManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();
            
            _circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
            _circle.Size = kIslandSize;
            _circle.AnchoredPosition = Vector2.zero;
            
            _circle.BTN_CLICKED += OnBtnClicked;

                        TutorialManager.ArrowRotation = _rotation;
            TutorialManager.PointTarget = _circle;

            // Returns false in every case, because the click is still pending.
            return false;
        }

        protected override void OnAnimationCompleted()
        {
            _isAnimationCompleted = true;
            CheckOnClose();
        }

        private void CheckOnClose()
        {
            if(_isAnimationCompleted && _isActionClicked)
            {
                Complete(true);
            }
        }

        private void OnBtnClicked()
        {
                        // Removes the arrow as soon as the circle is tapped, even while the
                        // animation is still running.
                        TutorialManager.PointTarget = null;

            _isActionClicked = true;
            CheckOnClose();
        }
    }
}
