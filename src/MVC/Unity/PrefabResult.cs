/*
 * Tracks one prefab: it loads the asset through a chain of IAsyncLoader instances, clones it on
 * demand and pools released clones for reuse. StartLoading resolves the path and schedules
 * LoadAsync, which picks the loader. Each loader's Completed leads to LoadingCompleted, which
 * either starts the Next loader or finishes through InvokeComplete. Live clones sit in
 * _instanceStack and released ones in _releaseStack. Each clone handed out is registered with the
 * IPrefabManager by its instance ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MVC.Logger;
using Tasks;
using UnityEngine;

namespace MVC.Unity
{
	public class PrefabResult : IDisposable, IPrefabResult
	{
		public event Action<PrefabResult> COMPLETE
		{
			add { _completeListener.Add(value); }
			remove { _completeListener.Remove(value); }
		}

		public event Action<PrefabResult> UNLOAD
		{
			add { _unloadListener.Add(value); }
			remove { _unloadListener.Remove(value); }
		}

        public PrefabResult(IPrefabManager prefabManager, ITaskScheduler scheduler, ILogger logger, IPrefabPathProvider pathProvider)
		{
			_instanceStack = new List<GameObject>();
			_releaseStack = new Stack<GameObject>();
			_prefabManager = prefabManager;
			_taskScheduler = scheduler;
			_logger = logger;
			_pathProvider = pathProvider;
		}

		public virtual float Progress
		{
			get
			{
				if (_asyncLoader != null)
				{
					return _asyncLoader.Progress;
				}
				return 0;
			}
		}

		/// <summary>
		/// Destroyed GameObjects compare equal to null in Unity, so only clones that are still
		/// alive count as links.
		/// </summary>
		public bool HasLink
		{
			get
			{
				foreach (var instance in _instanceStack)
				{
					if(instance != null)
					{
						return true;
					}
				}
				return false;
			}
		}

		public int LinksCount
		{
			get
			{
				int count = 0;
				foreach (var instance in _instanceStack)
				{
					if(instance != null)
					{
						count++;
					}
				}
				return count;
			}
		}

		public string PrefabPath { get; private set; }

		public bool IsCompleted { get; private set; }

        public string Error { get; private set; }

		public bool IsError
		{
			get { return Error != null; }
		}

		public bool IsLoading { get; private set; }

		public string Name { get; private set;  }

		public GameObject GetPrefab()
		{
			if (_asyncLoader != null)
			{
				return _asyncLoader.Asset;
			}
			return null;
		}

		public GameObject Instantiate()
		{
			GameObject instantiated = null;
			// Pooled entries destroyed since their release read as null and are skipped until a
			// live one turns up or the pool is empty.
			while (instantiated == null && _releaseStack.Count > 0)
			{
				instantiated = _releaseStack.Pop();
			}
			bool reused = instantiated != null;
			if (!reused)
			{
				instantiated = UnityEngine.Object.Instantiate(GetPrefab());
			}
			if (reused && !instantiated.activeSelf)
			{
				instantiated.SetActive(true);
			}

			_instanceStack.Add(instantiated);
			_prefabManager.Retain(instantiated.GetInstanceID(), this);
			return instantiated;
		}

		public void StartLoading(string prefabName)
		{
			Name = prefabName;
			PrefabPath = _pathProvider.GetPath(prefabName);

			// A null path finishes at once with Error set and no loader created.
			if (PrefabPath == null)
			{
				string message = "[AssetResult][StartLoading] Prefab not found:" + Name;
				_logger.Error(message);
				Error = message;
				InvokeComplete();
			}
			else
			{
				IsLoading = true;
				_loadAsyncTask = _taskScheduler.Execute(LoadAsync(), TaskThreadExecute.Main);
			}
		}

		private IEnumerator LoadAsync()
		{
			if (_asyncLoader == null)
			{
				// http and https paths use the WWW bundle loader; other paths try Resources first
				// and fall back to the streaming-assets bundle loader. An existing loader is kept,
				// so a reload after Unload reuses whichever loader was last active.
				if (IsUrl(PrefabPath))
				{
					_asyncLoader = new AsyncWWWBundleLoader();
				}
				else
				{
					_asyncLoader = new AsyncResourceLoader();
					_asyncLoader.Next = new AsyncAssetStreamBundleLoader();
				}
			}
				
			_asyncLoader.Completed += LoadingCompleted;
			// The version comes from the path provider keyed by prefab name, not by path.
			_asyncLoader.Load(_taskScheduler, PrefabPath, _pathProvider.GetVersion(Name));
			yield return null;
		}

		private void LoadingCompleted(IAsyncLoader loader)
		{
			// A null asset moves on to the next loader; InvokeComplete runs once the last loader
			// finishes.
			if(loader.Asset == null)
			{
				if(loader.Next != null)
				{
					_asyncLoader.Completed -= LoadingCompleted;
					_asyncLoader = loader.Next;
					_asyncLoader.Completed += LoadingCompleted;
					_asyncLoader.Load(_taskScheduler, PrefabPath, _pathProvider.GetVersion(Name));
					return;
				}
				else
				{
					// Every loader in the chain returned no asset; completion still fires, with
					// IsError true.
					Error = "prefab not load: " + PrefabPath;
				}
			}
			InvokeComplete();
		}

		private void InvokeComplete()
		{
			if (_loadAsyncTask != null)
			{
				_loadAsyncTask.Abort();
			}
			IsCompleted = true;
			IsLoading = false;
            _completeListener.Invoke(this);
			// Subscribers are cleared after one call, so each load needs new handlers, which
			// PrefabManager.Get adds.
			_completeListener.RemoveAll();
		}

		private bool IsUrl(string value)
		{
			return value.StartsWith("http://") ||  value.StartsWith("https://");
		}

		public void Unload(bool destroyInstances = true)
		{
			if(HasRequests)
			{
                // UNLOAD fires only once LoadAsync has created a loader.
                _unloadListener.Invoke(this);
			}
			// Clearing IsCompleted makes the next PrefabManager.Get start loading again.
			IsCompleted = false;
			Collect();
			if(destroyInstances)
			{
				DestroyInstances();
			}
			if(_asyncLoader != null)
			{
				 // For the bundle loaders this flag becomes the argument to AssetBundle.Unload.
				 _asyncLoader.Unload(destroyInstances);
			}
			IsLoading = false;
			if (_loadAsyncTask != null)
			{
				_loadAsyncTask.Abort();
			}
		}

		public void Release(GameObject gameObject)
		{
			// The clone stays alive but inactive in the pool until Collect destroys it or
			// Instantiate reuses it.
			gameObject.SetActive(false);
			_instanceStack.Remove(gameObject);
			_releaseStack.Push(gameObject);
		}
		
		public void Collect()
		{
			foreach (GameObject release in _releaseStack)
			{
				if (release != null)
				{
					UnityEngine.Object.Destroy(release);
				}
			}
			_releaseStack.Clear();
		}

		private bool HasRequests
		{
			get { return _asyncLoader != null; }
		}

		private void DestroyInstances()
		{
			int count = _instanceStack.Count;
			for (var i = 0; i < count; i++)
			{
				GameObject instance = _instanceStack[i];
				if (instance != null)
				{
					UnityEngine.Object.Destroy(instance);
				}
			}
			_instanceStack.Clear();
		}

		public void Dispose()
		{
			Unload();
			if(_asyncLoader != null)
			{
				_asyncLoader.Dispose();
			}
		}

		private readonly List<GameObject> _instanceStack;
		private readonly Stack<GameObject> _releaseStack;
		private readonly IPrefabManager _prefabManager;
		private readonly ITaskScheduler _taskScheduler;
		private readonly ILogger _logger;
		private readonly IPrefabPathProvider _pathProvider;

		private ITask _loadAsyncTask;
		private IAsyncLoader _asyncLoader;
		private readonly OneListener<PrefabResult> _completeListener = new OneListener<PrefabResult>();
        private readonly OneListener<PrefabResult> _unloadListener = new OneListener<PrefabResult>();
	}
}
