using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Pools components per runtime type under one pool object. Instantiate reuses a pooled
    /// instance of exactly T, or builds an empty GameObject with a T.
    /// </summary>
    public class GameObjectPoolFactory
    {
        private readonly Dictionary<Type, Stack<Component>> _pool = new Dictionary<Type, Stack<Component>>(16);
        private readonly GameObject _poolGameObject;

        public GameObjectPoolFactory(GameObject poolGameObject)
        {
            _poolGameObject = poolGameObject;
        }

        public T Instantiate<T>() where T : Component
        {
            Stack<Component> bag;
            if (_pool.TryGetValue(typeof(T), out bag) && bag.Count > 0)
            {
                return (T)bag.Pop();
            }
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        /// <summary>
        /// Moves the instance under the pool object and then disposes it if it is IDisposable, so
        /// it must stay reusable after its Dispose.
        /// </summary>
        public void Dispose(Component instance)
        {
            Type type = instance.GetType();
            Stack<Component> bag;
            if (!_pool.TryGetValue(type, out bag))
            {
                bag = new Stack<Component>(64);
                _pool.Add(type, bag);
            }
            bag.Push(instance);
            instance.transform.SetParent(_poolGameObject.transform, false);

            var disposable = instance as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Destroys every pooled instance; instances in use are untouched.
        /// </summary>
        public void Collect()
        {
            foreach (Stack<Component> bag in _pool.Values)
            {
                foreach (Component instance in bag)
                {
                    UnityEngine.Object.Destroy(instance.gameObject);
                }
            }
            _pool.Clear();
        }
    }
}
