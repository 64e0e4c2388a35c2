using UnityEngine;

namespace CameraController.View
{
    /// <summary>
    /// Zooms the location camera by a wheel or pinch value toward a point; 0 ends the gesture.
    /// </summary>
    public interface ICamZoomig
    {
        void ZoomingHandler(float zoomingValue, Vector3 center);
    }
}
