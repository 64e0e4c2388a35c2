/*
 * Shows one prefab at a time as a rotating 3D preview inside a dedicated info view with its own
 * camera. The info view is instantiated from Resources on first use and kept; Load records the
 * requested name, releases any earlier preview and asks the prefab manager for the asset,
 * finishing right away or on its completion event. On completion the instance is parented under
 * the view root, scaled to fit a fixed box, adjusted by name-based overrides, and the rotation
 * animation and camera are switched on. Unload reverses this and asks the prefab manager to
 * collect.
 */
using System;

using Common.Utilities;
using Injection;
using MVC.Unity;

using UnityEngine;
using Logger = Common.Utilities.Logger;

namespace Pirates.Managers
{
    public class UIInfoManager : IUIInfoManager
    {
        [Inject]
        private IPrefabManager _prefabManager;

        [Inject]
        private IPrefabPathProvider _pathProvider;

        private GameObject _view;

        private Wrapper _wrapper;

        private PrefabResult _assetResult;

        /// <summary>
        /// Name from the last Load; Unload(string) compares against it.
        /// </summary>
        private string _currentPrefabName;

        /// <summary>
        /// Box the preview is scaled to fit, per axis.
        /// </summary>
        private Vector3 _size = new Vector3(6.5f, 7.5f, 6.5f);

        private Wrapper UIInfo
        {
            get
            {
                if (_wrapper == null)
                {
                    string prefabPath = _pathProvider.GetPath("UIInfo");
                    var infoPrefab = Resources.Load<UIInfoView>(prefabPath);
                    _wrapper = new Wrapper
                    {
                        Info = UnityEngine.Object.Instantiate(infoPrefab),
                    };
                    _wrapper.Root = _wrapper.Info.Root;
                    _wrapper.Camera = _wrapper.Info.Camera;
                    // The camera and rotation stay off until a preview has loaded.
                    _wrapper.Camera.gameObject.SetActive(false);

                    _wrapper.Info.RotateAnimation.Stop();
                    _wrapper.Info.RotateAnimation.enabled = false;
                }
                return _wrapper;
            }
        }

        public void Load(string prefab)
        {
            _currentPrefabName = prefab;
            // Releasing first drops the previous view and its pending completion handler, so only
            // the newest request can finish.
            UnloadAsset();

            _assetResult = _prefabManager.Get(prefab);
            if (_assetResult.IsCompleted)
            {
                OnLoadComplete(_assetResult);
            }
            else
            {
                _assetResult.COMPLETE += OnLoadComplete;
            }
        }

        public void Unload()
        {
            // Touching UIInfo here instantiates the info view if no preview was ever shown.
            UIInfo.Info.RotateAnimation.Stop();
            UIInfo.Info.RotateAnimation.enabled = false;
            UnloadAsset();
            _prefabManager.Collect();
            UIInfo.Camera.gameObject.SetActive(false);
            UIInfo.Root.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        public void Unload(string prefab)
        {
            // Ignores requests for a prefab other than the current one, so a late unload cannot
            // tear down a newer preview.
            if (_currentPrefabName == prefab)
            {
                UIInfo.Info.RotateAnimation.Stop();
                UIInfo.Info.RotateAnimation.enabled = false;
                UnloadAsset();
                _prefabManager.Collect();
                UIInfo.Camera.gameObject.SetActive(false);
                UIInfo.Root.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

        }

        private void UnloadAsset()
        {
            if (_view != null)
            {
                // The instance's scale and position are reset before it goes back to the prefab
                // manager, undoing the fitting applied in OnLoadComplete.
                _view.transform.localScale = Vector3.one;
                _view.transform.localPosition = Vector3.zero;

                _prefabManager.Release(_view);
                _view = null;
            }

            if (_assetResult != null)
            {
                // Detaching matters when a load is still pending: its later completion then no
                // longer creates a view.
                _assetResult.COMPLETE -= OnLoadComplete;
            }
        }

        private void OnLoadComplete(PrefabResult result)
        {
            // On error nothing is shown and the camera stays as it was.
            if (result.Error != null)
            {
                Logger.LogError(result.Error);
                return;
            }

            _view = result.Instantiate();
            _view.gameObject.SetActive(true);
            UIInfo.Root.AddChild(_view, true);

            var size = GetMaxBounds(_view);

            // The uniform scale is the smallest per-axis ratio of the box to the bounds, so the
            // whole model fits; e.g. bounds 13 by 5 by 13 give ratios 0.5, 1.5 and 0.5, so scale
            // 0.5.
            float scaleByX = _size.x / size.size.x;
            float scaleByY = _size.y / size.size.y;
            float scaleByZ = _size.z / size.size.z;
            float scale = Math.Min(scaleByX, Math.Min(scaleByY, scaleByZ));

            var position = Vector3.zero;
            var rotation = Quaternion.identity;
            // Name overrides replace the fitted scale with absolute values. The healer check
            // stands alone, so a later match in the chain below still wins over it.
            if (result.Name.Contains("building_healer"))
            {
                scale = 1.0f;
            }
            if (result.Name.Contains("building_farm"))
            {
                position = new Vector3(0, 0, -0.6f);
            }
            else if (result.Name.Contains("building_iron_mine"))
            {
                scale = 1.2f;
            }
            else if (result.Name.Contains("building_storehouse"))
            {
                scale = 1.2f;
            }
            else if (result.Name.Contains("building_obelisk"))
            {
                scale = 1.2f;
            }
            else if (result.Name.Contains("building_cannon"))
            {
                scale = 1.3f;
                rotation = Quaternion.Euler(0, 180, 0);
            }
            else if (result.Name.Contains("building_wall"))
            {
                position = new Vector3(0, 0, -1.1f);
                scale = 1.7f;
            }
            else if (result.Name.Contains("building_gold_vault"))
            {
                position = new Vector3(0.45f, 0, 0.6f);
            }
            else if (result.Name.Contains("building_tower_001"))
            {
                // Numbered tower names are tested before the generic building_tower match, which
                // then takes only the remaining towers.
                scale = 1.3f;
            }
            else if (result.Name.Contains("building_tower_002"))
            {
                scale = 1.3f;
            }
            else if (result.Name.Contains("building_tower_006"))
            {
                scale = 0.9f;
            }
            else if (result.Name.Contains("building_tower_007"))
            {
                scale = 0.9f;
            }
            else if (result.Name.Contains("building_tower_008"))
            {
                scale = 0.9f;
            }
            else if (result.Name.Contains("building_tower_009"))
            {
                scale = 0.9f;
            }
            else if (result.Name.Contains("building_tower_010"))
            {
                scale = 0.9f;
            }
            else if (result.Name.Contains("building_tower_011"))
            {
                scale = 0.9f;
            }
            else if (result.Name.Contains("building_tower_012"))
            {
                scale = 0.9f;
            }
            else if (result.Name.Contains("building_tower"))
            {
                scale = 1.1f;
            }
            else if (result.Name.Contains("building_mortira_002"))
            {
                scale = 1.8f;
            }
            else if (result.Name.Contains("building_mortira_006"))
            {
                scale = 1.5f;
            }
            else if (result.Name.Contains("building_mortira_007"))
            {
                scale = 1.5f;
            }
            else if (result.Name.Contains("building_mortira_008"))
            {
                scale = 1.5f;
            }
            else if (result.Name.Contains("building_mortira_009"))
            {
                scale = 1.2f;
            }
            else if (result.Name.Contains("building_mortira_010"))
            {
                scale = 1.2f;
            }
            else if (result.Name.Contains("building_mortira_011"))
            {
                scale = 1.3f;
            }
            else if (result.Name.Contains("building_mortira_012"))
            {
                scale = 1.3f;
            }
            else if (result.Name.Contains("building_fire_tower_006"))
            {   
                scale = 1.1f;
            }
            else if (result.Name.Contains("building_fire_tower_007"))
            {   
                scale = 1.1f;
            }

            // Position and rotation stay at zero and identity when no override set them.
            _view.transform.localScale = new Vector3(scale, scale, scale);
            _view.transform.localPosition = position;
            _view.transform.localRotation = rotation;

            UIInfo.Info.RotateAnimation.enabled = true;
            UIInfo.Info.RotateAnimation.Play();

            // The camera turns on last, once the model is placed and rotating.
            UIInfo.Camera.gameObject.SetActive(true);
        }

        private Bounds GetMaxBounds(GameObject g)
        {
            // Starting from a zero-size box at the object's position keeps that point inside the
            // result; each renderer's world-space bounds are then merged in.
            var b = new Bounds(g.transform.position, Vector3.zero);
            foreach (Renderer r in g.GetComponentsInChildren<Renderer>())
            {
                b.Encapsulate(r.bounds);
            }
            return b;
        }

        /// <summary>
        /// Caches the instantiated info view with its root and camera.
        /// </summary>
        private class Wrapper
        {
            public GameObject Root;
            public Camera Camera;
            public UIInfoView Info;
        }

    }
}
