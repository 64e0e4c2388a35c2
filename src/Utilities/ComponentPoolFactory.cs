using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Builds the rows of a list from one prefab under its own object and reuses them. A refill
    /// puts every row back with PutInstancesToPool, takes rows in order with Get, then hides the
    /// rows not taken with HideUnusedInstances.
    /// </summary>
    public class ComponentPoolFactory : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefab;

        private readonly List<GameObject> _instances = new List<GameObject>();
        private int _used;

        public T Get<T>() where T : Component
        {
            GameObject instance;
            if (_used < _instances.Count)
            {
                instance = _instances[_used];
            }
            else
            {
                instance = _prefab != null ? Instantiate(_prefab) : new GameObject(typeof(T).Name, typeof(RectTransform));
                instance.transform.SetParent(transform, false);
                _instances.Add(instance);
            }
            _used++;
            instance.SetActive(true);

            T component = instance.GetComponent<T>();
            if (component == null)
            {
                component = instance.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// As Get, with the instance placed at the given sibling index among its parent's
        /// children, which may hold other rows before the pooled ones.
        /// </summary>
        public T Get<T>(int siblingIndex) where T : Component
        {
            T component = Get<T>();
            component.transform.SetSiblingIndex(siblingIndex);
            return component;
        }

        public void PutInstancesToPool()
        {
            _used = 0;
        }

        public void HideUnusedInstances()
        {
            for (int i = _used; i < _instances.Count; i++)
            {
                _instances[i].SetActive(false);
            }
        }

        public void ReleaseAllInstances()
        {
            PutInstancesToPool();
            HideUnusedInstances();
        }
    }
}
