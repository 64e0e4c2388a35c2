/*
 * Loads a window prefab through the injected prefab manager, instantiates it, and hands its T
 * component to a window mediator, which is then mediated and shown. Provide stores the mediator
 * and starts the load. SetTarget runs at once when the result is already complete, or later from
 * the COMPLETE event. UnProvide sets _unprovided, so a load that completes afterwards is torn down
 * on arrival rather than shown, until Provide is called again.
 */
using System;
using Injection;
using MVC.Mediator;
using MVC.Unity;
using UnityEngine;

namespace MVC.UI
{
    public class WindowPrefabProvider<T> : IMediatorProvider<T>, IDisposable where T : class
    {
        [Inject]
        private IPrefabManager _prefabManager;

        private readonly string _prefabPath;

        private IWindowMediator<T> _mediator;
        private Type _expected;
        private PrefabResult _prefab;
        private T _target;
        /// <summary>
        /// Kept apart from _target so UnProvide can hand the instantiated object back to the prefab
        /// manager even when T was not found on it.
        /// </summary>
        private GameObject _targetGameObject;
        private bool _unprovided;

        public WindowPrefabProvider(string prefabPath)
        {
            _prefabPath = prefabPath;
        }

        public void Dispose()
        {
            _prefabManager = null;
        }

        public void Provide(object mediator, Type expected)
        {
            _mediator = (IWindowMediator<T>) mediator;
            _expected = expected;

            _unprovided = false;

            LoadPrefab();
        }

        public void UnProvide()
        {
            _unprovided = true;

            if (_mediator != null && _target != null)
            {
                _mediator.UnMediate();
                _mediator.Target = null;
                _mediator = null;
                _target = null;
            }

            if (_prefab != null)
            {
                // The instance goes back to the prefab manager before the prefab's own unload is
                // considered.
                if (null != _targetGameObject)
                {
                    _prefabManager.Release(_targetGameObject);
                }

                // A full unload happens only when the result reports no link; otherwise the prefab
                // is just dropped from this provider.
                if (!_prefab.HasLink)
                {
                    _prefab.Unload(true);
                }
            }

            // Cleared in every case, so a second UnProvide does no prefab work.
            _prefab = null;
        }

        private void LoadPrefab()
        {
            _prefab = _prefabManager.Get(_prefabPath);

            if (_prefab.IsCompleted)
            {
                SetTarget(_prefab);
            }
            else
            {
                _prefab.COMPLETE += SetTarget;
            }
        }

        private void SetTarget(PrefabResult prefab)
        {
            if (_unprovided)
            {
                // A load that finished after UnProvide is unloaded here instead of being given to
                // a mediator.
                UnProvide();
                return;
            }

            if (!_prefab.IsError)
            {
                // Instantiation happens only for a result without an error; on an error the
                // mediator never receives a target or a Show call.
                _targetGameObject = _prefab.Instantiate();
                _target = _targetGameObject.GetComponent<T>();

                _prefab.Unload(false);

                _mediator.Target = _target;
                _mediator.Mediate(_target);
                // Show comes after Mediate, so the mediator already holds the target when it is
                // shown.
                _mediator.Show();
            }
        }
    }
}
