/*
 * Listens for touches from the global input controller and, for each touch that begins, looks up
 * the location under it. The screen point is cast onto the location collider, converted to logic
 * coordinates and used as integer keys into the geodata manager. The subscription lives from Start
 * until OnDestroy.
 */
using InputSystem;

using Locations.Managers;

using UnityEngine;
using Touch = InputSystem.Touch;

namespace Locations
{
    public class LocationInputManager : LocationManager
    {
        [Injection.Inject]
        public LocationCollider locationCollider;

        [Injection.Inject]
        public GlobalInputController globalInputController;

        [Injection.Inject]
        public CoordinateConverter locationConverter;

        [Injection.Inject]
        public LocationGeodataManager locationGeodataManager;

        void Start()
        {
            if (globalInputController != null)
            {
                globalInputController.OnTouch += HandleOnTouch;
            }
            else
            {
                print("globalInputController is null");
            }
        }

        void OnDestroy()
        {
            if (globalInputController != null)
            {
                globalInputController.OnTouch -= HandleOnTouch;
            }
        }

        private void HandleOnTouch(Touch[] obj)
        {
            // Both the converter and the geodata manager must be injected; otherwise every touch
            // is ignored.
            if (locationConverter == null || locationGeodataManager == null)
            {
                return;
            }

            foreach (var touch in obj)
            {
                // Only the frame a finger lands counts; moves and releases are skipped.
                if (touch.Phase != TouchPhase.Began)
                {
                    continue;
                }

                GetLocationObject(touch.Position);
            }
        }

        private void HandleOnMouseDown(RaycastHit hit, UnityEngine.Touch[] touches)
        {
            if (locationConverter == null || locationGeodataManager == null)
            {
                return;
            }

            GetLocationObject(hit.point);
        }

        private LocationObject GetLocationObject(Vector3 screenPoint)
        {
            var hit = globalInputController.GetRaycastHitOnLocationCollider(screenPoint);

            if (!hit.HasValue)
            {
                return null;
            }

            var point = locationConverter.GameWorldPoingToLogic(hit.Value.point, null);
            // The casts truncate toward zero, so a logic point (12.7, -3.2) looks up (12, -3).
            var location = locationGeodataManager.Get((int)point.x, (int)point.y);

            if (location == null)
            {
                return null;
            }

            return location;
        }
    }
}
