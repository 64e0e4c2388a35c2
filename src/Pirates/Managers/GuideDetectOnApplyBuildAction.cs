/*
 * Marks the apply button of a building being placed with a tutorial circle that follows it on
 * screen, and points the arrow at that circle. OnLinkAdded takes the shared elements mediator, a
 * pooled circle and its canvas, then repositions the circle on every tick. A click on the circle
 * presses the real button and succeeds the step. Dispose removes the subscriptions and returns the
 * circles to the pool.
 */
using Injection;
using Pirates.Tutorial;
using Pirates.UI.Tutorial;
using UnityEngine;
using Utilities;

namespace Pirates.Managers
{
    /// <summary>
    /// Puts a clickable circle over the apply button of the building being placed and points the
    /// arrow at it; a click on the circle presses the button and ends the step.
    /// </summary>
    public sealed class GuideDetectOnApplyBuildAction : GuideDetectClickOnTargetAction
    {
        private const float kApplyButtonSize = 64f;

        [Inject]
        private global::Managers.ITimer _timer;

        private TutorialElementsMediator _mediator;
        private TutorialCircleView _circle;
        private Canvas _canvas;

        public GuideDetectOnApplyBuildAction(UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _timer.TICK -= TimerOnTick;
            if (null != _circle)
            {
                _circle.BTN_CLICKED -= OnCircleClicked;
            }
            if (_mediator != null)
            {
                _mediator.Hide();
                // Releases every circle in the pool, not only the one this step took.
                _mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
            }
        }

        protected override void OnLinkAdded(Component component)
        {
            _mediator = _guideManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();
            _circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
            _circle.Size = kApplyButtonSize;
            _circle.BTN_CLICKED += OnCircleClicked;
            _canvas = _circle.GetComponentInParent<Canvas>();

            _timer.TICK += TimerOnTick;
            // Runs once right away so the circle already sits on the button when the arrow is
            // pointed at it, instead of waiting for the first tick.
            TimerOnTick();
            ShowArrow(_circle);
        }

        private void OnCircleClicked()
        {
            _uiLinkStorageManager.GetComponent<LocationButton>(_key).FireButtonClicked();
            SuccessComplete();
        }

        private void TimerOnTick()
        {
            var component = _uiLinkStorageManager.GetComponent(_key);
            // Until the button, the canvas and a main camera all exist, the circle keeps its last
            // position.
            if (null != component && null != _canvas && null != Camera.main)
            {
                _circle.AnchoredPosition = _canvas.WorldToCanvas(component.transform.position, Camera.main);
            }
        }
    }
}
