/*
 * Pool of floating object UI controllers. GetUI hands out a pooled instance of the requested type
 * or instantiates one from a prefab loaded from Resources. Dispose resets an instance and parks it
 * under _pool for reuse, and Collect destroys everything in the pool.
 */
using System;
using System.Collections.Generic;
using Injection;
using Pirates;
using UnityEngine;
using Pirates.Managers;

namespace Locations.Managers
{
    public class LocationBuildingUIModel : MonoBehaviour
    {
        [SerializeField]
        Transform _pool;

        [SerializeField]
        string _buildingUIPrefabPath;

        [Inject]
        LocationModel _locationModel;

        Dictionary<Type, Provider> _dictPrefabs;

        List<ObjectUIController> _poolDictionary = new List<ObjectUIController>();

        float _time = 7;

        /// <summary>
        /// Loads its prefab from Resources on first access and caches it after that; a failed load
        /// leaves it null, and the load is tried again next time.
        /// </summary>
        private class Provider
        {
            private GameObject _prefab;
            private string _path;

            public Provider(string path)
            {
                _path = path;
            }

            public GameObject Prefab
            {
                get
                {
                    if (_prefab == null)
                    {
                        _prefab = Resources.Load<GameObject>(_path);
                    }
                    return _prefab;
                }

            }
        }

        public T GetUI<T>() where T : ObjectUIController
        {
            if (_poolDictionary.Count == 0)
                return GetInstance<T>();

            // Returns the first live pooled item of type T; returning right after Remove keeps the
            // loop from going on over a changed list.
            foreach (ObjectUIController itm in _poolDictionary)
            {
                if (itm == null)
                {
                    continue;
                }
                if (itm is T)
                {
                    itm.gameObject.transform.parent = null;
                    _poolDictionary.Remove(itm);
                    return itm as T;
                }
            }
            return GetInstance<T>();
        }

        public void Collect()
        {
            foreach (ObjectUIController itm in _poolDictionary)
            {
                GameObject.Destroy(itm.gameObject);
            }
            _poolDictionary.Clear();
        }

        public void Dispose(ObjectUIController buildingUI)
        {
            if (buildingUI == null)
            {
                Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "buildingUI is null");
                return;
            }
            buildingUI.Dispose();
            // Reparenting under _pool keeps idle controllers grouped; GetUI detaches them again
            // when they are reused.
            buildingUI.gameObject.transform.parent = _pool;
            _poolDictionary.Add(buildingUI);
        }

        T GetInstance<T>() where T : ObjectUIController
        {
            if (_dictPrefabs == null)
            {
                // Only BuildingUIController has a prefab path, so T must be that type for the
                // lookup below to succeed.
                _dictPrefabs = new Dictionary<Type, Provider>()
                                   {
                                       {typeof(BuildingUIController), new Provider(_buildingUIPrefabPath)}
                                   };
            }
            var temp = Instantiate<GameObject>(_dictPrefabs[typeof(T)].Prefab);
            if (temp == null)
            {
                return null;
            }

            return temp.GetComponent<T>();
        }
    }
}
