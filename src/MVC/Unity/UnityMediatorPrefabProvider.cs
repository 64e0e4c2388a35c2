/*
 * Provides a mediator's target by loading a Resources asset of type T from the stored path, either
 * synchronously inside Provide or through Resources.LoadAsync, which a scheduler task polls until
 * it is done. SetResult passes the loaded asset to the mediator when that mediator is an
 * IMediator<T>, and UnsetResult unmediates it. _unload and _loaded coordinate an UnProvide or
 * Dispose that can arrive before or after the async load ends: before, the flag makes
 * CheckAsyncResult unload the asset instead of mediating it; after, UnloadAsync unloads it at
 * once.
 */
using System;
using System.Collections;
using Injection;
using MVC.Mediator;
using Tasks;
using UnityEngine;

namespace MVC.Unity
{
    public class UnityMediatorPrefabProvider<T> : IMediatorProvider, IDisposable where T : UnityEngine.Object
    {
        [Inject]
        private ITaskScheduler _scheduler;

        private readonly string _prefabPath;
        private readonly bool _loadAsync;

        private object _mediator;
        private Type _expected;
        private ITask _asyncTask;
        private T _result;
        private ResourceRequest _resourceAsync;

        private bool _unload;
        private bool _loaded;

        public UnityMediatorPrefabProvider(string prefabPath, bool loadAsync)
        {
            _prefabPath = prefabPath;
            _loadAsync = loadAsync;
        }

        public void Dispose()
        {
            // With no async request held, the mediator is released and all fields cleared;
            // otherwise UnloadAsync either unloads now and calls Dispose again with _resourceAsync
            // cleared, or leaves the polling task to do so.
            if (_resourceAsync == null)
            {
                UnsetResult();

                _mediator = null;
                _expected = null;
                _asyncTask = null;
                _result = null;
            }
            else
            {
                UnloadAsync();
            }
        }

        public void Provide(object mediator, Type expected)
        {
            // Only interface or Component types are accepted; asking for typeof(GameObject)
            // throws, because GameObject does not derive from Component.
            if (!expected.IsInterface && !typeof(Component).IsAssignableFrom(expected))
            {
                throw new ArgumentException();
            }

            _mediator = mediator;
            _expected = expected;

            if (_loadAsync)
            {
                LoadAsync();

                // The request is started first so the polling task always has a request to check.
                _asyncTask = _scheduler.Execute(CheckAsyncResult(), TaskThreadExecute.Main);
            }
            else
            {
                LoadSync();
                // The synchronous path mediates at once; Resources.Load returns null for a missing
                // asset, and the mediator then receives null.
                SetResult();
            }
        }

        public void UnProvide()
        {
            // While an async request is still loading, unloading only sets a flag that the polling
            // task acts on when the load ends.
            if (_resourceAsync != null)
            {
                UnloadAsync();
            }
            else
            {
                UnsetResult();
            }
        }

        private void UnloadAsync()
        {
            _unload = true;

            // Only a finished load can be unloaded here; before that, the set flag is all that
            // changes.
            if (_loaded)
            {
                _loaded = false;
                Resources.UnloadAsset(_resourceAsync.asset);
                _resourceAsync = null;
                Dispose();
            }
        }

        private void SetResult()
        {
            var mediator = _mediator as IMediator<T>;

            if (mediator != null)
            {
                mediator.Target = _result;
                mediator.Mediate(_result);
            }
        }

        private void UnsetResult()
        {
            var mediator = _mediator as IMediator<T>;

            if (mediator != null)
            {
                mediator.UnMediate();
                mediator.Target = null;
                _mediator = null;
            }
        }

        private IEnumerator CheckAsyncResult()
        {
            // Yields once per scheduler step until Unity reports the request done.
            while (!_resourceAsync.isDone)
            {
                yield return null;
            }

            // An UnProvide or Dispose that arrived during loading unloads the asset instead of
            // mediating it.
            if (_unload)
            {
                Resources.UnloadAsset(_resourceAsync.asset);
                _resourceAsync = null;
                Dispose();
            }
            else
            {
                _result = (T) _resourceAsync.asset;

                SetResult();
                // Set after mediation, so UnloadAsync treats the asset as loaded only once the
                // mediator holds it.
                _loaded = true;
            }
        }

        private void LoadAsync()
        {
            // Both flags are reset for each new request so a previous unload does not cancel this
            // one.
            _loaded = false;
            _unload = false;
            _resourceAsync = Resources.LoadAsync<T>(_prefabPath);
        }

        private void LoadSync()
        {
            _result = Resources.Load<T>(_prefabPath);
        }
    }
}
