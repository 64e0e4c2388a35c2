/*
 * Tracks how many view loaders and prefabs a location is still waiting for, and reports progress
 * and completion. Load counts each object from the factory, plus the location itself, that has no
 * view and no completed asset, and subscribes to its view and error events. LoadPrefabs adds
 * prefabs whose requests are still pending. Each finished item lowers _remaining, raises
 * ASSET_LOADED and calls Validate. Validate reports PROGRESS and fires LOADED when the count
 * reaches zero, but only once the location is initialized. Dispose resets the counts and drops all
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using MVC.Unity;
using Locations.Components;
using Pirates;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Utilities;
using Debug = UnityEngine.Debug;

namespace Locations
{
    public class LocationLoaderInfo : IDisposable
    {
        [Inject]
        private IPrefabManager _prefabManager;
        [Inject]
        private Supports.LocationObjectFactory _objectFactory;
        [Inject]
        private IWindowsManager _windowsManager;

        private readonly Location _location;
        private int _total;
        private int _remaining;
        private readonly List<object> _debugList;
        private bool _completed;

        private readonly OneListener _loadedListener = new OneListener();
        private readonly OneListener<float> _progressListener = new OneListener<float>();
        private readonly OneListener<PrefabResult> _assetLoadedListener = new OneListener<PrefabResult>();

        public LocationLoaderInfo(Location location)
        {
            _location = location;
            _debugList = new List<object>(64);
            _completed = false;
        }

        public event Action LOADED
        {
            add { _loadedListener.Add(value); }
            remove { _loadedListener.Remove(value); }
        }

        public event Action<float> PROGRESS
        {
            add { _progressListener.Add(value); }
            remove { _progressListener.Remove(value); }
        }

        public event Action<PrefabResult> ASSET_LOADED
        {
            add { _assetLoadedListener.Add(value); }
            remove { _assetLoadedListener.Remove(value); }
        }

        public int Total
        {
            get { return _total; }
        }

        public int Remaining
        {
            get { return _remaining; }
        }

        public float Progress
        {
            get
            {
                if (_total == 0)
                    return 1f;
                // Fraction of items finished: a total of 8 with 2 remaining gives 0.75. With
                // nothing to load, it reports 1.
                return (float)(_total - _remaining) / _total;
            }
        }

        public bool Loaded
        {
            get { return _completed; }
        }

        public void Validate()
        {
            // Nothing is reported while the location is not initialized, so Validate must be
            // called again once it is. _completed stops LOADED from firing twice for the same
            // batch.
            if (_location.Initialized && _completed == false)
            {
                OnProgress(Progress);

                if (_remaining == 0)
                {
                    _completed = true;
                    OnLoaded();
                }
            }
        }

        public void Load(bool checkImmediately = true)
        {
            _total = 0;
            _remaining = 0;
            // Only loaders registered below are counted, so objects that already show a view or
            // hold a completed asset add nothing.
            _total += RegisterViewUpdate(_objectFactory.Cast<ViewLoader>());
            _total += RegisterViewUpdate(new[] { _location });
            _remaining = _total;

            // Passing false leaves reporting to a later Validate call by the caller.
            if (checkImmediately)
            {
                Validate();
            }
        }

        public void LoadPrefabs(IEnumerable<string> prefabNames)
        {
            foreach (var prefabName in prefabNames)
            {
                var result = _prefabManager.Get(prefabName);

                if (result.IsCompleted == false)
                {
                    result.COMPLETE += ResultOnComplete;
                    _total++;
                    _remaining++;
                    // A new pending prefab reopens the batch, so LOADED can fire again once that
                    // prefab finishes.
                    _completed = false;
                }
            }

            // Runs even when no prefab was pending, so a batch with nothing left to wait for can
            // complete here.
            Validate();
        }

        public void UnloadPrefabs()
        {
            if (_location.AssetResult != null)
            {
                _location.AssetResult.Unload(false);
            }

            foreach (LocationObject locationObject in _objectFactory)
            {
                if (locationObject.AssetResult != null)
                {
                    locationObject.AssetResult.Unload(false);
                }
            }
        }

        private void ResultOnComplete(PrefabResult assetResult)
        {
            // The handler detaches itself so each result is counted once.
            assetResult.COMPLETE -= ResultOnComplete;
            _remaining--;
            _assetLoadedListener.Invoke(assetResult);
            Validate();
        }

        private void LocationResultCompletedHandler(ViewLoader result)
        {
            _remaining--;
            _assetLoadedListener.Invoke(result.AssetResult);
            Validate();
        }

        private int RegisterViewUpdate(IEnumerable<ViewLoader> locationObjects)
        {
            var registered = 0;

            foreach (var locationObject in locationObjects)
            {
                if (locationObject && locationObject.View == null)
                {
                    // A loader counts if its asset was never requested or is still loading;
                    // loaders with completed assets are skipped.
                    if (locationObject.AssetResult == null || locationObject.AssetResult.IsCompleted == false)
                    {
                        registered++;
                        locationObject.VIEW_UPDATED += HandleViewUpdated;
                        locationObject.VIEW_LOADING_ERROR += HandleViewError;
                    }
                }
            }

            return registered;
        }

        private void HandleViewError(ViewLoader locationObject)
        {
            if (locationObject.AssetResult != null)
            {
                var message = new ErrorWindowData();
                message.Message = "error: " + locationObject.AssetResult.PrefabPath;
                _windowsManager.Open(WindowId.ERROR, message);
                Debug.LogError(message.Message);
            }

            // A failed load still counts as finished, so the count still reaches zero.
            HandleViewUpdated(locationObject);
        }

        private void HandleViewUpdated(ViewLoader locationObject)
        {
            locationObject.VIEW_UPDATED -= HandleViewUpdated;
            locationObject.VIEW_LOADING_ERROR -= HandleViewError;
            _remaining--;
            _assetLoadedListener.Invoke(locationObject.AssetResult);
            Validate();
        }

        protected void OnLoaded()
        {
            _loadedListener.Invoke();
        }

        protected void OnProgress(float ratio)
        {
            _progressListener.Invoke(ratio);
        }

        public void Dispose()
        {
            // All listeners are emptied, so subscribers must register again before this object is
            // reused.
            _completed = false;
            _total = 0;
            _remaining = 0;
            _debugList.Clear();
            _progressListener.RemoveAll();
            _loadedListener.RemoveAll();
            _assetLoadedListener.RemoveAll();
        }
    }
}
