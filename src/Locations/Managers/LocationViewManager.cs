/*
 * Gives other location code a read-only view of the camera and its field of view, built from the
 * injected camera controller, input controller, location and coordinate converter. Each property
 * checks its dependencies first. When one is missing it returns -1, null or false, often with a
 * log entry, instead of throwing. Offset and free space are worked out in the world x/z plane,
 * from the location's min and max points and the default field-of-view corners. The centre of the
 * view is offered both as a world point and converted to logic coordinates.
 */
using CameraController.Logic;
using Common.Utilities;
using Injection;
using Pirates;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Logger = Common.Utilities.Logger;

namespace Locations.Managers
{
    /// <summary>
    /// Класс отвечает за положение и взаимодействие с камерой
    /// </summary>
    public class LocationViewManager : LocationManager
    {
        //CameraController
        [Inject]
        public CameraController.Logic.CameraController cameraController;

        [Inject]
        public GlobalInputController inputController;

        [Inject]
        public Location location;

        [Inject]
        public CoordinateConverter coordinateConverter;

        public float CameraHeight
        {
            get
            {
                // The negated check also catches an object that fails its own bool conversion, not
                // just a null reference. A result of -1 means no height was read.
                if (!cameraController)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "cameraController is null");
                    return -1;
                }

                if (!cameraController.CurrentCamera)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "cameraController current camera is null");
                    return -1;
                }
                // The height is the camera's world y position.
                return cameraController.CurrentCamera.transform.position.y;
            }
        }

        public PointF GetOffSetCameraFromLocation
        {
            get
            {
                // This case returns null without logging. Only a missing min point or
                // field-of-view corner below writes an error.
                if (location == null || inputController == null)
                {
                    return null;
                }

                var locationMin = location.MinLocationPoint;

                if (locationMin == null)
                {
                    Logger.LogError("Location value is null");
                    return null;
                }
                var globStartPoint = inputController.MinFieldOfViewDefault;
                if (globStartPoint == null)
                {
                    Logger.LogError("inputController value is null");
                    return null;
                }

                // World z becomes the second PointF component. Example: a view min of (120, 0, 80)
                // and a location min of (100, 0, 50) give (20, 30).
                return new PointF(globStartPoint.Value.x - locationMin.Value.x, globStartPoint.Value.z - locationMin.Value.z);
            }
        }

        public PointF GetFreeLocationSpace
        {
            get
            {
                if (location == null || inputController == null)
                {
                    return null;
                }

                var locationMax = location.MaxLocationPoint;
                var locationMin = location.MinLocationPoint;

                if (locationMax == null || locationMin == null)
                {
                    Logger.LogError("Location value is null");
                    return null;
                }

                // Width is taken along x and height along z, using the location's max minus its
                // min.
                float normalWidth = locationMax.Value.x - locationMin.Value.x;
                float normalHeight = locationMax.Value.z - locationMin.Value.z;

                var globMaxPoint = inputController.MaxFieldOfViewDefault;
                var globStartPoint = inputController.MinFieldOfViewDefault;
                if (globMaxPoint == null || globStartPoint == null)
                {
                    Logger.LogError("inputController value is null");
                    return null;
                }

                float fovWidth = globMaxPoint.Value.x - globStartPoint.Value.x;
                float fovHeight = globMaxPoint.Value.z - globStartPoint.Value.z;

                // Example: a location spanning 400 by 300 and a default view spanning 250 by 200
                // leave (150, 100). A view larger than the location gives negative components.
                return new PointF(normalWidth - fovWidth, normalHeight - fovHeight);
            }
        }
        
        public PointF CenterOfScreenLogicPoint
        {
            get
            {

                if (inputController == null || coordinateConverter == null)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "null");
                    return null;
                }

                var hitPoint = inputController.CenterFieldOfView;

                if (hitPoint == null)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "hit point is null");
                    return null;
                }

                // The world hit point is converted to logic coordinates. The unconverted point is
                // exposed by CenterOfScreenWorldPoint.
                return coordinateConverter.GameWorldPoingToLogic(hitPoint.Value);
            }
        }
        public Vector3? CenterOfScreenWorldPoint
        {
            get
            {
                // Unlike the other properties, this one uses a plain null check and logs nothing.
                return inputController == null ? (Vector3?) null : inputController.CenterFieldOfView;
            }
        }
        public bool LockCamera
        {
            get
            {
                // A missing controller reads as unlocked, and a value set then is dropped. Both
                // cases log an error.
                if (cameraController != null)
                {
                    return cameraController.LockCameraProperties;
                }

                Logger.LogError("CameraController is null.");
                return false;
            }
            set
            {
                if (cameraController != null)
                {
                    cameraController.LockCameraProperties = value;
                    return;
                }

                Logger.LogError("CameraController is null.");
            }
        }

        public bool IsCameraInMaxHeight
        {
            get
            {
                if (!cameraController
                    || !cameraController.CurrentCamera)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "cameraController is null");
                    return false;
                }
                // The camera's y is compared to 340 through EqualsThreshold, with 1 as the second
                // argument. A missing controller or camera reads as false instead of throwing.
                return cameraController.CurrentCamera.transform.position.y.EqualsThreshold(340,1);
            }
        }

        public bool IsCameraInMinHeight
        {
            get
            {
                if (!cameraController
                    || !cameraController.CurrentCamera)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "cameraController is null");
                    return false;
                }
                // Same test against 40, with the same fallback to false.
                return cameraController.CurrentCamera.transform.position.y.EqualsThreshold(40,1);
            }
        }
    }
}
