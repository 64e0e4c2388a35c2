
/*
 * Renders a location into a caller-supplied RenderTexture through ScreenShotMaker in one of two
 * ways. One way shoots from a fixed shot position after units are hidden. The other renders the
 * shot camera and its child cameras, then applies the camera's ScreenOverlay effect on top. One
 * ScreenShotMaker is created on first use and reused for later shots, and both public methods
 * return early with a warning when no shot camera is assigned.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;

using Common.Utilities;
using Injection;
using Locations.Managers;
using Logger = Common.Utilities.Logger;

namespace Locations.Managers
{
    public class LocationScreenShotMaker : LocationManager
    {
        [Inject]
        private LocationModel _locationModel;

        [SerializeField]
        private LocationUnitManager locationUnitManager;
        
        [SerializeField]
        private Camera screenShotCamera;
        
        [SerializeField]
        private Location _location;

      

        [SerializeField]
        private Transform cameraShotPosition;

      
        private RenderTexture _screenShot;

        public RenderTexture ScreenShot       
        {
            get { return _screenShot; }
        }

        private ScreenShotMaker screenShotMaker;

        #region Objects Visibility

        /// <summary>
        /// Holds whether the current location was active before HideObjects forced it on.
        /// </summary>
        private bool enabledLocation;

       
        private void ShowObjects()
        {
          
            Logger.LogError("not implemented");
        }

        /// <summary>
        /// Records the current location's active state, forces it active, and hides all units
        /// through the unit manager when one is assigned.
        /// </summary>
        private void HideObjects()
        {
           
            
            enabledLocation = _locationModel.Current.Active;
            if (enabledLocation == false)
            {
                _locationModel.Current.Active = true;
            }
                
            if (locationUnitManager != null)
            {
                locationUnitManager.HideAllUnits(true);
            }
            
             Logger.LogError("not implemented");
        }

        #endregion

        #region Public

        public void TakeScreenShot(RenderTexture renderTexture)
        {
            if (screenShotCamera == null)
            {
                Logger.LogWarningFormat("{0} is null.", "screenShotCamera");
                return;
            }

            // Hiding runs before the render so the capture from cameraShotPosition reflects it,
            // and ShowObjects runs only after the shot.
            HideObjects();

            // Created lazily and kept in the field so repeated shots share one instance.
            if (screenShotMaker == null)
            {
                screenShotMaker = new ScreenShotMaker ();
            }

            screenShotMaker.TakeScreenShot (screenShotCamera, cameraShotPosition.position, renderTexture);

            ShowObjects ();
        }

        public void TakeScreenShotWithAllObjectsAndEffects(RenderTexture renderTexture)
        {
            if (screenShotCamera == null)
            {
                Logger.LogWarningFormat("{0} is null.", "screenShotCamera");
                return;
            }

            if (screenShotMaker == null)
            {
                screenShotMaker = new ScreenShotMaker();
            }

            // The main camera renders into the texture first and each child camera afterwards, all
            // into the same texture.
            screenShotMaker.TakeScreenShot(screenShotCamera, renderTexture);

            // If no cameras come back, the method returns before the overlay step as well.
            var cameras = screenShotCamera.GetComponentsInChildren<Camera>();
            if (cameras == null || cameras.Length == 0)
            {
                return;
            }

            foreach (var cam in cameras)
            {
                if (cam == null)
                {
                    continue;
                }

                screenShotMaker.TakeScreenShot(cam, renderTexture);
            }

            AddEffect(renderTexture, screenShotCamera);
        }

        /// <summary>
        /// Applies the ScreenOverlay on cam to tex in place; the Unity boolean test also rejects
        /// destroyed objects, and a camera without the overlay leaves tex unchanged.
        /// </summary>
        private void AddEffect(RenderTexture tex, Camera cam)
        {
            if (!tex || !cam)
            {
                return;
            }

            var ovelay = cam.GetComponent<ScreenOverlay>();
            if (!ovelay)
            {
                return;
            }

            // A temporary copy serves as the source, so the effect is drawn back into tex.
            var source = RenderTexture.GetTemporary(tex.width, tex.height, 0, tex.format);
            Graphics.Blit(tex, source);
            ovelay.OnRenderImage(source, tex);
            // The temporary texture returns to Unity's pool once the effect has written into tex.
            RenderTexture.ReleaseTemporary(source);
        }

        #endregion
    }
}
