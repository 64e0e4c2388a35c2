/*
 * Loads a named prefab through the injected prefab manager, instantiates it once its PrefabResult
 * completes and parents the instance under this object. LoadView stores the name and either
 * handles an already finished result at once or subscribes to its COMPLETE event.
 * AssetResultCompleted then installs the instance through SetView or, on error, clears the view,
 * raises VIEW_LOADING_ERROR and calls LoadDefaultView. RemoveView and RemoveAsset return instances
 * to the pool and manager, and can collect the previous result when CollectAssets is set.
 * Subclasses can override the parent transform, the attach step and the default view.
 */
using System;
using System.Collections.Generic;
using MVC;
using MVC.Unity;
using UnityEngine;
using Injection;

namespace Utilities
{
    public class ViewLoader : MonoBehaviour
    {
        [Inject]
        private IPoolContainer _poolContainer;
        [Inject]
        private IPrefabManager _prefabManager;

        private string _prefabName;
        private PrefabResult _assetResult;
        private GameObject _assetView;
        private bool _loaded;
        private Transform _transform;
        private bool _destroyCurrent;
        /// <summary>
        /// Set by every LoadView call but read only when the result completes, so a second LoadView
        /// before completion decides whether VIEW_UPDATED is raised.
        /// </summary>
        private bool _callEvent = true;
        private bool _collectAssets;
        /// <summary>
        /// Result held before the latest LoadView; RemoveView compares it with _assetResult to tell
        /// whether the asset is being switched, and collects it when that is allowed.
        /// </summary>
        private PrefabResult _previousAsset;

        private readonly OneListener<ViewLoader> _viewUpdatedListener = new OneListener<ViewLoader>();
        private readonly OneListener<ViewLoader> _viewLoadingErrorListener = new OneListener<ViewLoader>();

        private bool _verbose = true;

        private bool _resetLocalPosition = true;
        private bool _resetX = true;
        private bool _resetY = true;
        private bool _resetZ = true;

        public event Action<ViewLoader> VIEW_UPDATED
        {
            add => _viewUpdatedListener.Add(value);
            remove => _viewUpdatedListener.Remove(value);
        }

        public event Action<ViewLoader> VIEW_LOADING_ERROR
        {
            add => _viewLoadingErrorListener.Add(value);
            remove =>_viewLoadingErrorListener.Remove(value);
        }

        public new Transform transform
        {
            get
            {
                return _transform ?? (_transform = base.transform);
            }
        }

        protected bool Verbose
        {
            get { return _verbose; }
            set { _verbose = value; }
        }
        public virtual void LoadView(string prefabName, bool destroyCurrent=false, bool reloading=false, bool callEvent=true)
        {
            // Asking again for the current name does nothing, even after an error, unless
            // reloading is set. RemoveView clears the name, so UnloadView lets the same name load
            // again. Without callEvent the new view comes with no VIEW_UPDATED.
            if (_prefabName != prefabName || reloading)
            {
                _destroyCurrent = destroyCurrent;
                _callEvent = callEvent;
                // The old result is kept before being overwritten so that RemoveView or
                // RemoveAsset can still collect it.
                _previousAsset = _assetResult;
                _prefabName = prefabName;
                var result = _prefabManager.Get(_prefabName);
                // Reload when asked to, when the manager returns a different result, or when it
                // returns the same one but the view is gone.
                if (reloading || result != _assetResult || (_assetView == null && _assetResult != null))
                {
                    _assetResult = result;
                    // A result that has already finished, with or without an error, is handled
                    // before LoadView returns, so listeners can get VIEW_UPDATED during the call;
                    // otherwise the handler runs later on COMPLETE.
                    if (_assetResult.IsCompleted || _assetResult.IsError)
                    {
                        AssetResultCompleted(_assetResult);
                    } else
                    {
                        _assetResult.COMPLETE += AssetResultCompleted;
                    }
                }
            }
        }

        /// <summary>
        /// Becomes true after the first completion, whether it succeeded or failed, and becomes
        /// false only in UnloadView.
        /// </summary>
        public bool Loaded
        {
            get
            {
                return _loaded;
            }
        }

        /// <summary>
        /// The view goes first so the instance is pooled and released while the result is still
        /// referenced, then the results are dropped.
        /// </summary>
        public virtual void UnloadView()
        {
            RemoveView();
            RemoveAsset();
            _loaded = false;
        }

        public PrefabResult AssetResult
        {
            get
            {
                return _assetResult;
            }
        }

        public bool HasView
        {
            get
            {
                return _assetView != null;
            }
        }

        public virtual GameObject View
        {
            get
            {
                return _assetView;
            }
        }

        /// <summary>
        /// Does nothing when the same view is passed again. RemoveView runs first and clears
        /// _prefabName, so after a view is set, a LoadView with the same name passes the name check
        /// and is stopped only by the result comparison. Passing null removes the current view and
        /// still raises the event when dispatchUpdateEvent is true.
        /// </summary>
        protected virtual void SetView(GameObject view, bool dispatchUpdateEvent=true)
        {
            if (_assetView != view)
            {
                RemoveView();
                if (view != null)
                {
                    _assetView = view;
                    AttachViewToParent(_assetView);
                }
                if (dispatchUpdateEvent)
                {
                    DispatchViewUpdatedEvent();
                }
            }
        }


        protected virtual Transform GetParentTransform()
        {
            return gameObject.transform;
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the prefab's local values, and only the
        /// chosen axes are zeroed. For example, local (3, 5, 7) with ResetY false becomes (0, 5,
        /// 0). The position is read from _assetView, which SetView assigns just before this call.
        /// </summary>
        protected virtual void AttachViewToParent(GameObject view)
        {
            view.transform.SetParent(GetParentTransform(), false);
            if (_resetLocalPosition)
            {
                Vector3 pos = _assetView.transform.localPosition;
                if (_resetX) pos.x = 0f;
                if (_resetY) pos.y = 0f;
                if (_resetZ) pos.z = 0f;
                _assetView.transform.localPosition = pos;
            }
        }

        protected virtual void RemoveView()
        {
            // Worked out before anything is cleared. The previous result is dropped here only when
            // destroyCurrent was passed; otherwise it waits for RemoveAsset.
            bool switchingAsset = _assetResult != _previousAsset;
            if (_assetView != null)
            {
                _poolContainer.ToPool(_assetView);
                _prefabManager.Release(_assetView);
                _assetView = null;
            }
            if (_assetResult != null)
            {
                _assetResult.COMPLETE -= AssetResultCompleted;
            }
            if (switchingAsset)
            {
                if (_previousAsset != null && _destroyCurrent)
                {
                    if (_collectAssets)
                    {
                        _previousAsset.Collect();
                    }
                    _previousAsset = null;
                }
            }
            _prefabName = null;
        }

        /// <summary>
        /// Unlike RemoveView, this drops the previous result whether or not destroyCurrent was set,
        /// and collects it when CollectAssets is true.
        /// </summary>
        protected virtual void RemoveAsset()
        {
            if (_assetResult != null)
            {
                _assetResult.COMPLETE -= AssetResultCompleted;
                _assetResult = null;
            }
            if (_previousAsset != null)
            {
                if (_collectAssets)
                {
                    _previousAsset.Collect();
                }
                _previousAsset = null;
            }
        }

        protected virtual void AssetResultCompleted (PrefabResult assetResult)
        {
            // The view is removed before the error event, so listeners already see HasView as
            // false. LoadDefaultView is empty unless a subclass overrides it.
            if (assetResult.IsError)
            {
                if (_verbose)
                {
                    Log.Error(assetResult.Error);
                }
                RemoveView();
                DispatchViewLoadingErrorEvent();
                LoadDefaultView();
            }
            else
            {
                GameObject view = assetResult.Instantiate();
                SetView(view, _callEvent);
            }
            _loaded = true;
        }

        protected virtual void LoadDefaultView()
        {

        }



        protected virtual void DispatchViewUpdatedEvent()
        {
            _viewUpdatedListener.Invoke(this);
        }

        protected virtual void DispatchViewLoadingErrorEvent()
        {
            _viewLoadingErrorListener.Invoke(this);
        }

        public bool ResetLocalPosition
        {
            get { return _resetLocalPosition; }
            set { _resetLocalPosition = value; }
        }

        public bool ResetX
        {
            get { return _resetX; }
            set { _resetX = value; }
        }

        public bool ResetY
        {
            get { return _resetY; }
            set { _resetY = value; }
        }

        public bool ResetZ
        {
            get { return _resetZ; }
            set { _resetZ = value; }
        }

        public bool CollectAssets
        {
            get { return _collectAssets; }
            set { _collectAssets = value; }
        }

        /// <summary>
        /// Unloads everything and removes every subscriber from both events; the GameObject itself
        /// is left in place.
        /// </summary>
        public virtual void Dispose()
        {
            UnloadView();
            _viewUpdatedListener.RemoveAll();
            _viewLoadingErrorListener.RemoveAll();
            _destroyCurrent = false;
        }

        /// <summary>
        /// Unity's bool conversion treats a destroyed object like null, so either case returns
        /// null. The child keeps its local transform values under the cached transform.
        /// </summary>
        public GameObject AddChild(GameObject child)
        {
            if (!child)
            {
                return null;
            }

            child.transform.SetParent(this.transform, false);
            return child;
        }

        /// <summary>
        /// Forwards the component's GameObject to the other overload and returns that GameObject.
        /// </summary>
        public GameObject AddChild(Component componentGameObject)
        {
            var childTranform = componentGameObject.gameObject;
            AddChild(childTranform);

            return childTranform;
        }
    }

}
