using System;
using UnityEngine;

namespace CameraController.Data
{
    /// <summary>
    /// Where a location puts its camera at the start: a position and Euler angles.
    /// </summary>
    [Serializable]
    public class CamDefaultTransform
    {
        public Vector3 CamPosition;
        public Vector3 CamRotation;
    }
}
