/*
 * Pools Unity components in stacks keyed first by component type and then by a string id, so
 * released objects can be reused instead of recreated. Instantiate pops a pooled component for
 * typeof(T) and the id, or builds a new one. Dispose pushes a component back under its runtime
 * type, passes its game object to the pool object and disposes it if it is IDisposable. Collect
 * destroys everything pooled. Popped objects are returned as they were stored, with no reparenting
 * or reactivation here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Locations
{
    public class LocationPoolByIdFactory
    {
        /// <summary>
        /// Type, then id, then a LIFO stack, so the most recently disposed object for a key is
        /// handed out first.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Stack<Component>>> _poolDictionary;
        private readonly GameObject _poolGameObject;

        public LocationPoolByIdFactory(GameObject poolGameObject)
        {
            _poolGameObject = poolGameObject;
            _poolDictionary = new Dictionary<Type, Dictionary<string, Stack<Component>>>(16);
        }
        
        public T Instantiate<T>(string id) where T : Component
        {
            Type type = typeof(T);

            Dictionary<string, Stack<Component>> typeBag;
            
            T instance = null;
            Stack<Component> bag;

            // The lookup uses typeof(T) while Dispose files objects by runtime type, so an object
            // is only reused by a call whose T is exactly its own type.
            if (_poolDictionary.TryGetValue(type, out typeBag))
            {
                if (typeBag.TryGetValue(id, out bag) && bag.Count > 0)
                {
                    instance = (T) bag.Pop();
                }
            }

            if (instance == null)
            {
                // Without a prefab, a fresh empty game object named after the type carries the new
                // component.
                GameObject gameObject = new GameObject(type.Name);
                instance = gameObject.AddComponent<T>();
            }

            return instance;
        }

        public T Instantiate<T>(string id, GameObject prefab) where T : Component
        {
            Type type = typeof(T);

            Dictionary<string, Stack<Component>> typeBag;
            
            T instance = null;
            Stack<Component> bag;

            if (_poolDictionary.TryGetValue(type, out typeBag))
            {
                if (typeBag.TryGetValue(id, out bag) && bag.Count > 0)
                {
                    instance = (T) bag.Pop();
                }
            }

            if (instance == null)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
                instance = gameObject.GetComponent<T>();
                // A prefab clone that lacks the component still yields a T, added to the clone.
                if (instance == null)
                {
                    instance = gameObject.AddComponent<T>();
                }
            }

            return instance;
        }

        public bool Contains<T>(string id)
        {
            Type type = typeof(T);

            Dictionary<string, Stack<Component>> typeBag;
            Stack<Component> bag;
            if (_poolDictionary.TryGetValue(type, out typeBag))
            {
                if (typeBag.TryGetValue(id, out bag))
                {
                    // An id whose stack has been emptied by Instantiate counts as absent.
                    return bag.Count != 0;
                }
            }

            return false;
        }

        public void Dispose(string id, Component locationObject)
        {
	        var type = locationObject.GetType();

            Dictionary<string, Stack<Component>> typeBag;
            
            if (!_poolDictionary.TryGetValue(type, out typeBag))
            {
                typeBag = new Dictionary<string, Stack<Component>>();
                _poolDictionary.Add(type, typeBag);
            }

            Stack<Component> bag;
            if (!typeBag.TryGetValue(id, out bag))
            {
                bag = new Stack<Component>(64);
                typeBag.Add(id, bag);
            }
            
            bag.Push(locationObject);
	        
	        _poolGameObject.AddChild(locationObject.gameObject);

	        IDisposable disposable = locationObject as IDisposable;
	        if (disposable != null)
	        {
		        disposable.Dispose();
	        }
        }

        public void Collect()
        {
            foreach (KeyValuePair<Type,Dictionary<string,Stack<Component>>> typeBag in _poolDictionary)
            {
                foreach (KeyValuePair<string, Stack<Component>> bag in typeBag.Value)
                {
                    foreach (Component component in bag.Value)
                    {
                        // Object.Destroy is deferred to the end of the frame, so
                        // component.gameObject can still be read right after the component is
                        // destroyed.
                        UnityEngine.Object.Destroy(component);
                        UnityEngine.Object.Destroy(component.gameObject);
                    }
                }
                
                typeBag.Value.Clear();
            }
            
            _poolDictionary.Clear();
        }
    }
}
