/*
 * Adapts ICamZoomig zoom requests to the CameraBase helpers. A value approximately zero calls
 * ZoomingMinHandler with the camera's current y position and 55. Any other value is scaled by 1.5
 * and passed to ZoomingByTransform. The constructor fills the inherited fields and subscribes to
 * the location's BoundaryChanged, so GetLocationValue runs again whenever that event fires.
 */
using CameraController.Data;
using UnityEngine;

namespace CameraController.View
{
    internal class PinchZoom : CameraBase, ICamZoomig
    {
        public PinchZoom(Camera camera, GlobalInputController inputManager, Locations.Location currentLocation)
        {
            this.camera = camera;
            this.cameraTransform = camera.transform;
            this.inputManager = inputManager;
            this.currentLocation = currentLocation;

            // Captured once at construction, before any zoom has moved the camera.
            startCameraRotation = cameraTransform.rotation.eulerAngles;

            GetLocationValue();
            if (currentLocation != null)
                currentLocation.BoundaryChanged += BoundaryChanged;
        }

        void ICamZoomig.ZoomingHandler(float zoomingValue, Vector3 center)
        {
            TouchHandler(zoomingValue, center);
        }

        private void BoundaryChanged()
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "BoundaryChanged");
            GetLocationValue();
        }
        private void TouchHandler(float zoomingValue, Vector3 center)
        {
            if (Mathf.Approximately(zoomingValue, 0))
            {
                ZoomingMinHandler(camera.transform.position[1],
                    55f, center);
            }
            else
            {
                // For example 0.2 becomes 0.3.
                zoomingValue *= 1.5f;
                ZoomingByTransform(zoomingValue, center);
            }
        }
    }
}
