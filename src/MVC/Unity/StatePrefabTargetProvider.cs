/*
 * Loads a prefab through the injected prefab manager, instantiates it and hands its T component to
 * a mediator, with an active flag that StatePrefabMediatorManager toggles through SetActive. The
 * flag is stored even before an instance exists and is applied as soon as the instance is created.
 * Provided reports whether Provide ran more recently than UnProvide, and _unprovided makes a load
 * that finishes after UnProvide tear itself down. Subclasses hook in through OnSetTarget,
 * OnPostMediate and OnError.
 */
using System;
using Injection;
using MVC.Mediator;
using UnityEngine;

namespace MVC.Unity
{
    public class StatePrefabTargetProvider<T> : IMonoBehaviourTargetPrefabProvider, IDisposable where T : MonoBehaviour
    {
        [Inject]
        private IPrefabManager _prefabManager;

        private readonly string _prefabPath;

        private IMediator<T> _mediator;
        private Type _expected;
        private PrefabResult _prefab;
        private T _target;
        private bool _unprovided;
        private bool _active;
        private bool _provided;

        public StatePrefabTargetProvider(string prefabPath)
        {
            _prefabPath = prefabPath;

            // Starts active, so an instance is shown unless SetActive(false) came before it
            // loaded.
            _active = true;
        }

        public MonoBehaviour Target
        {
            get
            {
                return _target;
            }
        }

        public bool Provided
        {
            get { return _provided; }
        }

        public virtual void SetActive(bool value)
        {
            _active = value;

            // Unity's bool conversion of _target is false for a null or destroyed component; the
            // game object is only touched when its own active flag differs.
            if (_target && _target.gameObject.activeSelf != _active)
            {
                _target.gameObject.SetActive(_active);
            }
        }

        public void Dispose()
        {
            _prefabManager = null;
            // Resets both flags, so Provided reads false after disposal.
            _unprovided = false;
            _provided = false;
        }

        public void Provide(object mediator, Type expected)
        {
            _mediator = (IMediator<T>) mediator;
            _expected = expected;

            _unprovided = false;
            _provided = true;

            LoadPrefab();
        }

        public void UnProvide()
        {
            _unprovided = true;

            _provided = false;

            if (_mediator != null && _target != null)
            {
                _mediator.UnMediate();
                _mediator.Target = null;
                _mediator = null;
                _target = null;
            }

            if (_prefab != null)
            {
                _prefab.Unload(true);
                _prefab = null;
            }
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
                // A load that completes after UnProvide unloads the prefab instead of reaching the
                // mediator.
                UnProvide();
                return;
            }

            if (!_prefab.IsError)
            {

                _target = _prefab.Instantiate().GetComponent<T>();
                // Applied before the mediator sees the target, so the instance enters mediation in
                // the stored active state; SetActive does nothing when no T component was found.
                SetActive(_active);

                if (_target != null)
                {
                    // Only a found component reaches the hook, but the mediator below still
                    // receives the target even when it is null.
                    OnSetTarget(_target);
                }

                _prefab.Unload(false);

                _mediator.Target = _target;
                _mediator.Mediate(_target);

                // Runs after Mediate, so the subclass sees a target the mediator already holds.
                OnPostMediate(_target);
            }
            else
            {
                // On an error the mediator receives no target and nothing is instantiated.
                OnError(_prefab.Error);
            }
        }

        protected virtual void OnSetTarget(T target)
        {
        }

        protected virtual void OnPostMediate(T target)
        {
        }

        protected virtual void OnError(string error)
        {
        }
    }
}
