/*
 * Guide action that points the player at a building in the current location. Do subscribes to the
 * timer tick and to window opening, then returns false. On each tick it tries to find the
 * building; once found, it moves a tutorial circle to follow the building's screen center. Finding
 * the building shows the tutorial elements, focuses the camera on the building and attaches the
 * arrow and skip listeners. Clicking the circle completes the action and selects the building, and
 * Dispose unhooks the handlers and releases the circles.
 */
using Pirates.Types;
using Injection;
using Locations;
using Locations.Managers;
using Managers;
using Pirates.Records;
using Pirates.Tutorial;
using Pirates.UI.Tutorial;
using System;
using System.Linq;
using UnityEngine;
using Utilities;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnBuildingAction : GuideWithArrowAction
    {
        private const float kCircleSize = 200;

        [Inject]
        private ITimer _timer;
        
        [Inject]
        private LocationModel _locationModel;
        
        private TutorialElementsMediator _mediator;
        
        private TutorialCircleView _circle;
        private Canvas _canvas;
        
        private readonly GuideRecord _record;
        
        private LocationBuilding _building;

        public GuideDetectClickOnBuildingAction(GuideRecord record, ArrowDirection rotation, Type skipCommand)
            : base(rotation, skipCommand)
        {
            _record = record;
        }

        public override void Dispose()
        {
            base.Dispose();
            _timer.TICK -= TimerOnTick;
            _windowsManager.OPEN -= WindowsManagerOnOpen;
            if (null != _circle)
            {
                _circle.BTN_CLICKED -= SuccessComplete;
            }
            if (_mediator != null)
            {
                _mediator.Hide();
                _mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
            }
        }

        public override bool Do()
        {
            _timer.TICK += TimerOnTick;
            _windowsManager.OPEN += WindowsManagerOnOpen;
            
            return false;
        }

        /// <summary>
        /// A window opening before the building is found ends the action with Complete(false).
        /// </summary>
        private void WindowsManagerOnOpen(WindowId windowId)
        {
            Complete(false);
        }

        private void TryToFindBuilding()
        {
            if (null == _locationModel.Current || null == _locationModel.Current.Get<LocationBuildingManager>())
            {
                return;
            }

            var buildings = _locationModel.Current.Get<LocationBuildingManager>().GetByBuildingId(_record.objectId);
            // Sorting by objectLevel minus the building's level in ascending order picks the
            // highest-level building. Example: with a target level of 3 and buildings at levels 1
            // and 4, the keys are 2 and -1, so level 4 is chosen.
            _building = buildings.Count > 0
                ? buildings.OrderBy(temp => _record.objectLevel - temp.Level).FirstOrDefault()
                : null;

            if (null == _building)
            {
                return;
            }

            _mediator = _guideManager.GetTutorialMediator<TutorialElementsMediator>();
            _mediator.Show();

            _circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
            _circle.Size = kCircleSize;
            _circle.BTN_CLICKED += SuccessComplete;

            _canvas = _circle.GetComponentInParent<Canvas>();

            _guideManager.ArrowRotation = _rotation;
            _guideManager.EnableAutoRotation = true;
            _guideManager.PointTarget = _circle;

            Vector3 focusPoint = _building.transform.position;
            // The focus point takes the building's horizontal position but keeps the camera's
            // current height.
            focusPoint.y = _locationModel.Current.CurrentCameraController.CurrentCamera.transform.position.y;
            _locationModel.Current.CurrentCameraController.TakeFocusPoint(focusPoint, focusPoint.y);

            // The window-open failure handler is dropped once the building is found, so opening
            // windows afterwards no longer fails the action.
            _windowsManager.OPEN -= WindowsManagerOnOpen;
            AddSkipListeners(_building);
            ShowArrow(_circle);
        }

        protected override void SuccessComplete()
        {
            base.SuccessComplete();
            
            LocationSelectManager selectManager = _locationModel.User.Get<LocationSelectManager>();
            // After the base completion runs, the found building is selected through the user's
            // select manager.
            selectManager.Select(_building);
        }

        private void TimerOnTick()
        {
            if (null == _building)
            {
                TryToFindBuilding();
                return;
            }

            // Each tick converts the building's center to canvas coordinates with the main camera
            // and moves the circle there. The update is skipped while the canvas, the main camera
            // or the circle is missing.
            if (_canvas != null && Camera.main != null && _circle != null)
            {
                Vector2 circlePos = _canvas.WorldToCanvas(_building.PositionCenter, Camera.main);
                _circle.AnchoredPosition = circlePos;
            }
        }
    }
}
