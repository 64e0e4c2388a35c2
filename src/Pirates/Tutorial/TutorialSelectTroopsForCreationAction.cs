/*
 * Waits for the troop-count panel of the troop-creation screen, then directs the player to drag
 * its slider. The slide target is set at 50%, a circle that ignores raycasts is placed 150 units
 * right of the slider's fill and becomes the point target, and the arrow is hidden. Once the panel
 * reports at least kMinTroops, the slider is pinned to exactly that value, the pointers are
 * cleared and the step completes. Dispose undoes all of this: it restores the slide defaults,
 * removes the handler, restores the circle's raycast and hides the mediator, releasing the pooled
 * circles.
 */
using Pirates.Managers;
using Pirates.Types;
using Pirates.UI.Tutorial;
using Pirates.UI.Views;
using System.Reflection;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class TutorialSelectTroopsForCreationAction : TutorialWaitForExistKey
    {
        private const float kCircleSize = 300f;
        /// <summary>
        /// Both the threshold and the value the slider is pinned to: dragging to 8 sets it back to
        /// 5.
        /// </summary>
        private const int kMinTroops = 5;
        private CreateTroopsCountPanelView _unitCountContainerView;
        private TutorialElementsMediator _mediator;
        private TutorialCircleView _circle;
        public TutorialSelectTroopsForCreationAction() : base(UILinkKey.CreateTroopsConditionalContainerView_UnitCountContainerView) { }

        public override void Dispose()
        {
            base.Dispose();

            TutorialManager.SlideTarget = null;
            TutorialManager.SlidePercent = .25f;

            if (null != _unitCountContainerView)
                _unitCountContainerView.SLIDER_CHANGE -= OnSliderValueChange;

            if (null != _circle)
                _circle.RaycastTarget = true;

            if (_mediator != null)
            {
                _mediator.Hide();
                _mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
            }
        }

        protected override bool OnLinkExisted()
        {
            _unitCountContainerView = UILinkStorageManager.GetComponent<CreateTroopsCountPanelView>(Key);
            TutorialManager.DetectTarget = _unitCountContainerView.Background;

            _unitCountContainerView.SLIDER_CHANGE += OnSliderValueChange;
            TutorialManager.SlideTarget = _unitCountContainerView.CountSlider.GetComponent<RectTransform>();
            TutorialManager.SlidePercent = .5f;

            _mediator = TutorialManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();
            _circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
            _circle.Position = _unitCountContainerView.CountSlider.fillRect.position;
            _circle.AnchoredPosition += new Vector2(150, 0);
            _circle.Size = kCircleSize;
            // Keeps the highlight circle from catching pointer input meant for the slider beneath
            // it.
            _circle.RaycastTarget = false;
            TutorialManager.PointTarget = _circle;
            TutorialManager.HideArrow();

            return false;
        }

        private void OnSliderValueChange(int value)
        {
            if (value >= kMinTroops)
            {
                // Unsubscribed before the value is set, so a change event raised by the assignment
                // cannot re-enter this handler.
                _unitCountContainerView.SLIDER_CHANGE -= OnSliderValueChange;

                _unitCountContainerView.CountSlider.value = kMinTroops;

                EventSystemWrapper.current.SetSelectedGameObject(null);
                EventSystemWrapper.SetEnable(MethodBase.GetCurrentMethod().Name, false);

                TutorialManager.PointTarget = null;
                TutorialManager.DetectTarget = null;

                EventSystemWrapper.SetEnable(MethodBase.GetCurrentMethod().Name, true);

                Complete(true);
            }
        }
    }
}
