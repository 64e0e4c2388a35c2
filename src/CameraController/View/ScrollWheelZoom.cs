/*
 * Turns scroll values into camera zoom through the CameraBase helpers. Nonzero input is scaled by
 * 80, negated, passed to ZoomingByTransform and recorded in startZoomingTime. Zero input records
 * stopZoomingTime and calls ZoomingMinHandler only once the gap since the last scroll exceeds two
 * frame durations, the left mouse button is up and the location has a center point. The two time
 * fields carry that gap across frames.
 */
using CameraController.Data;
using UnityEngine;

namespace CameraController.View
{
    public class ScrollWheelZoom : CameraBase, ICamZoomig
    {
        private float startZoomingTime;
        private float stopZoomingTime;

        public ScrollWheelZoom(Camera camera, GlobalInputController inputManager, Locations.Location currentLocation)
        {
            this.camera = camera;
            this.cameraTransform = camera.transform;
            this.inputManager = inputManager;
            this.currentLocation = currentLocation;

            startCameraRotation = cameraTransform.rotation.eulerAngles;

            GetLocationValue();
            if (currentLocation != null)
                currentLocation.BoundaryChanged += BoundaryChanged;
        }

        void ICamZoomig.ZoomingHandler(float scrollValue, Vector3 center)
        {
            ScrollWheelHandler(scrollValue, center);
        }

        private void BoundaryChanged()
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "BoundaryChanged");
            GetLocationValue();
        }
        private void ScrollWheelHandler(float scrollValue, Vector3 center)
        {
            // For example 0.1 becomes 8, which is sent on as -8.
            scrollValue *= 80f;
            // Without a location, a zero value takes the else branch, which calls
            // ZoomingByTransform with zero and records the start time again.
            if (Mathf.Approximately(scrollValue, 0) && currentLocation != null)
            {
                stopZoomingTime = Time.time;
                if (stopZoomingTime - startZoomingTime > Time.deltaTime * 2 && !Input.GetKey(KeyCode.Mouse0))
                    if (currentLocation.CenterLocationPoint != null)
                        ZoomingMinHandler(camera.transform.position[1],
                            55f, center);
            }
            else
            {
                ZoomingByTransform(-scrollValue, center);
                startZoomingTime = Time.time;
            }
        }
    }
}
