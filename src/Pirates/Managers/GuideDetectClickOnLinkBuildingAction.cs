/*
 * Tutorial step that waits for a click on a building in the world rather than on a UI button. When
 * the linked building appears, it shows a pooled circle of size 200, points the guide arrow at the
 * circle and moves the camera to the building. Every tick it re-projects the building's centre
 * onto the canvas, so the circle follows the building as the camera moves. A click on the circle
 * completes the step and then selects that building.
 */
using UnityEngine;

using Locations;
using Locations.Managers;

using Managers;

using Pirates.Tutorial;

using Pirates.UI.Tutorial;

using Utilities;

namespace Pirates.Managers {
    public class GuideDetectClickOnLinkBuildingAction : GuideDetectClickOnTargetAction {
        [Injection.Inject]
        private ITimer _timer;
        [Injection.Inject]
        private LocationModel _locationModel;

        private TutorialElementsMediator _mediator;
        private TutorialCircleView _circle;
        private Canvas _canvas;

        private const float kCircleSize = 200f;

        public GuideDetectClickOnLinkBuildingAction(UILinkKey key, ArrowDirection rotation) 
            : base(key, rotation, null) { }

        public override void Dispose() {
            base.Dispose();

            _timer.TICK -= TimerOnTick;

            if (null != _circle) {
                _circle.BTN_CLICKED -= SuccessComplete;
            }

            if (_mediator != null) {
                _mediator.Hide();
                _mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
            }
        }

        /// <summary>
        /// Overrides the base step, so no Button lookup or ShowArrow happens here. The guide
        /// manager's PointTarget, set to the circle, directs the arrow instead.
        /// </summary>
        protected override void OnLinkAdded(Component component) {
            component.gameObject.SetActive(true);

            _mediator = _guideManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();

            _circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
            _circle.Size = kCircleSize;
            _circle.BTN_CLICKED += SuccessComplete;

            _canvas = _circle.GetComponentInParent<Canvas>();

            _timer.TICK += TimerOnTick;

            _guideManager.ArrowRotation = _rotation;
            _guideManager.EnableAutoRotation = true;
            _guideManager.PointTarget = _circle;
            
            // The focus point keeps the camera's current height and takes only the building's x
            // and z, so the camera pans without changing height.
            Vector3 position = component.transform.position;
            position.y = _locationModel.Current.CurrentCameraController.CurrentCamera.transform.position.y;
            _locationModel.Current.CurrentCameraController.TakeFocusPoint(position, position.y);
            
            AddSkipListeners(component);
        }

        /// <summary>
        /// After completing, the step selects the building through the user location's select
        /// manager, as a normal click on it would.
        /// </summary>
        protected override void SuccessComplete() {
            base.SuccessComplete();
            var selectManager = _locationModel.User.Get<LocationSelectManager>();
            selectManager.Select(_uiLinkStorageManager.GetComponent<LocationBuilding>(_key), null);
        }

        /// <summary>
        /// Each check guards a reference that can be missing: the building link, the canvas found
        /// above the circle, the main camera, or the circle itself.
        /// </summary>
        private void TimerOnTick() {
            var target = _uiLinkStorageManager.GetComponent<LocationBuilding>(_key);
            if (null != target && null != _canvas && null != Camera.main && null != _circle) {
                var anchoredPosition = _canvas.WorldToCanvas(target.PositionCenter, Camera.main);
                _circle.AnchoredPosition = anchoredPosition;
            }
        }
    }
}
