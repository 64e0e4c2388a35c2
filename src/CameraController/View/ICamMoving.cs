using UnityEngine;

namespace CameraController.View
{
    /// <summary>
    /// Drags the location camera from the pressed point to the current one.
    /// </summary>
    public interface ICamMoving
    {
        void MovingHandler(Vector3 targetPoint, Vector3 currentPoint);
        void ResetCondition();
    }
}
