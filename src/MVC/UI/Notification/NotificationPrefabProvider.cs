using System;
using Injection;
using MVC.Mediator;
using MVC.Notification;
using MVC.Unity;
using UnityEngine;

namespace MVC.UI.Notification
{
    /// <summary>
    /// Loads a notification prefab on demand, parents the instance under the notification UI layer
    /// and hands it to the mediator. Provide clears _unprovided, so a load that finishes after
    /// UnProvide is unloaded on arrival until Provide is called again.
    /// </summary>
    public class NotificationPrefabProvider<T> : IMediatorProvider<T>, IDisposable where T : MonoBehaviour
    {
        [Inject]
        private IPrefabManager _prefabManager;
        [Inject]
        private IUILayers _layers;

        private readonly string _prefabPath;

        private INotificationMediator<T> _mediator;
        private PrefabResult _prefab;
        private T _target;
        private bool _unprovided;

        public NotificationPrefabProvider(string prefabPath)
        {
            _prefabPath = prefabPath;
        }

        public void Dispose()
        {
            _prefabManager = null;
        }

        public virtual void Provide(object mediator, Type expected)
        {
            _unprovided = false;
            _mediator = (INotificationMediator<T>) mediator;

            LoadPrefab();
        }

        private void LoadPrefab()
        {
            _prefab = _prefabManager.Get(_prefabPath);

            // A prefab that is already cached completes synchronously, so SetTarget may run inside
            // Provide before it returns.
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
            // A load that finishes after UnProvide is released here rather than shown.
            if (_unprovided)
            {
                UnProvide();
                return;
            }

            if (!_prefab.IsError)
            {
                // GetComponent may return null when the prefab lacks T; the mediator still
                // receives that null target.
                _target = _prefab.Instantiate().GetComponent<T>();

                if (_target != null)
                {
                    _layers.GetLayer(UILayer.NOTIFICATION).Add(_target);
                    // Reparenting into the layer can alter scale, so it is reset to one
                    // afterwards.
                    _target.transform.localScale = Vector3.one;
                }

                // Unload(false) only drops the loading handle; the instance stays alive.
                _prefab.Unload(false);

                _mediator.Target = _target;
                _mediator.Mediate(_target);
            }
        }

        public void UnProvide()
        {
            _unprovided = true;

            // Teardown runs only when a target exists, so a failed load leaves the mediator
            // referenced.
            if (_mediator != null && _target != null)
            {
                _mediator.UnMediate();
                _mediator.Target = null;
                _mediator = null;
                _target = null;
            }

            if (_prefab != null)
            {
                // Passing true also frees the loaded asset itself.
                _prefab.Unload(true);
                _prefab = null;
            }
        }
    }
}
