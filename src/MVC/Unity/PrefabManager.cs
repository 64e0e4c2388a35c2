/*
 * Keeps one PrefabResult per prefab name and starts its load the first time the name is requested
 * or after the result was unloaded. Running loads are kept in a list and announced through LOADING
 * and LOADED. LOADED fires when a result completes or unloads. Clones register their instance IDs
 * here through Retain, so Release can route a GameObject back to the result that owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Managers;
using MVC.Logger;
using Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MVC.Unity
{
	public class PrefabManager : Manager, IPrefabManager
	{
		public event Action<PrefabResult> LOADING
		{
			add { _loadingListener.Add(value); }
			remove { _loadingListener.Remove(value); }
		}

		public event Action<PrefabResult> LOADED
		{
			add { _loadedListener.Add(value); }
			remove { _loadedListener.Remove(value); }
		}

		public PrefabManager(ITaskScheduler scheduler, ILogger logger, IPrefabPathProvider pathProvider)
		{
			_scheduler = scheduler;
			_logger = logger;
			_pathProvider = pathProvider;
		}

		/// <summary>
		/// Returns true only when the name is cached and its loader holds a non-null asset; name
		/// appears only in the log message.
		/// </summary>
		public bool IsPrefabLoaded(string prefabName, string name)
		{
			if (string.IsNullOrEmpty(prefabName))
			{
				_logger.Error("[AssetManager][IsPrefabLoaded] prefabPath == null, name:" + name);
				return false;
			}
			PrefabResult result;
			if (_cache.TryGetValue(prefabName, out result) && (result.GetPrefab() != null))
			{
				return true;
			}
			return false;
		}

		public IEnumerable<PrefabResult> Loading
		{
			get { return _loadingList; }
		}

		/// <summary>
		/// Results that have at least one live instance.
		/// </summary>
		public IEnumerable<PrefabResult> Used
		{
			get { return _cache.Values.Where(p => p.HasLink); }
		}

		public int LoadingCount
		{
			get { return _loadingList.Count; }
		}

		public PrefabResult Get(string prefabName)
		{
			PrefabResult result;
			if (!_cache.TryGetValue(prefabName, out result))
			{
				result = new PrefabResult(this, _scheduler, _logger, _pathProvider);
				_cache.Add(prefabName, result);
			}
			// Handlers are added on every new start because PrefabResult clears its COMPLETE
			// subscribers after firing. StartLoading may complete at once when the path is null.
			if (!result.IsCompleted && !result.IsLoading)
			{
				_loadingList.Add(result);
				result.COMPLETE += PrefabResultOnCompleteOrUnload;
				result.UNLOAD += PrefabResultOnCompleteOrUnload;
				_loadingListener.Invoke(result);
				result.StartLoading(prefabName);
			}
			return result;
		}

		public void Release(GameObject gameObject)
		{
			int id = gameObject.GetInstanceID();
			PrefabResult result;
			// Objects not created through Instantiate have no entry; the ID is removed in either
			// case.
			_objectResults.TryGetValue(id, out result);
			if (result != null)
			{
				result.Release(gameObject);
			}
			_objectResults.Remove(id);
		}

		public void Retain(int instanceId, PrefabResult prefabResult)
		{
			// Dictionary.Add throws on an ID that is already registered. Release removes the
			// entry, so a pooled object can be retained again.
			_objectResults.Add(instanceId, prefabResult);
		}
		
		public void Collect()
		{
			var res = _cache.Values;
			foreach (PrefabResult result in res)
			{
				// A result with live instances destroys only its pooled objects; a result without
				// any is unloaded along with its instances.
				if (result.IsLoading) continue;
				if (result.HasLink)
				{
					result.Collect();
				}
				else
				{
					result.Unload(true);
				}
			}
		}

		public AsyncOperation UnloadUnusedAssets()
		{
			return Resources.UnloadUnusedAssets();
		}

		public override void Dispose()
		{
			foreach (PrefabResult result in _cache.Values)
			{
				result.Dispose();
			}
			_cache.Clear();
		}

		private void PrefabResultOnCompleteOrUnload(PrefabResult prefabResult)
		{
			_loadingList.Remove(prefabResult);
			_loadedListener.Invoke(prefabResult);
		}

		private readonly OneListener<PrefabResult> _loadingListener = new OneListener<PrefabResult>();
		private readonly OneListener<PrefabResult> _loadedListener = new OneListener<PrefabResult>();
		private readonly Dictionary<string, PrefabResult> _cache = new Dictionary<string, PrefabResult>();
		private readonly Dictionary<int, PrefabResult> _objectResults = new Dictionary<int, PrefabResult>();
		private readonly List<PrefabResult> _loadingList = new List<PrefabResult>();
		private readonly ITaskScheduler _scheduler;
		private readonly ILogger _logger;
		private readonly IPrefabPathProvider _pathProvider;
	}
}
