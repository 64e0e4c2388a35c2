/*
 * Get returns a PrefabResult by prefab name, Release and Retain pair instances with results,
 * LOADING and LOADED events carry a result, and loading and used results can be listed and
 * counted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MVC.Unity
{
    public interface IPrefabManager
    {
        event Action<PrefabResult> LOADING;
        event Action<PrefabResult> LOADED;

		PrefabResult Get(string prefabName);
		void Release(GameObject gameObject);
		void Retain(int instanceId, PrefabResult prefabResult);

        void Collect();
        AsyncOperation UnloadUnusedAssets();

        bool IsPrefabLoaded(string prefabName, string name);
        
		IEnumerable<PrefabResult> Loading { get; }
        IEnumerable<PrefabResult> Used { get; }
        int LoadingCount{ get; }

    }
}
