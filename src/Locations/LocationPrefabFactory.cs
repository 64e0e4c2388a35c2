/*
 * Creates location objects from prefabs through the id-keyed pool, runs dependency injection on
 * each and groups them under one container object per component type beneath the location. Dispose
 * hands objects straight back to the pool.
 */
using System;
using System.Collections.Generic;
using Injection;
using UnityEngine;
using Utilities;

namespace Locations
{
    public class LocationPrefabFactory
    {
        private readonly Location _location;
        private readonly Injector _injector;
        private readonly GameObject _poolGameObject;
        private readonly CoordinateConverter _converter;
        private readonly LocationPoolByIdFactory _factory;
        private readonly Dictionary<Type, GameObject> _containerGameObjects;

        public LocationPrefabFactory(Location location, 
            Injector injector,
            GameObject poolGameObject,
            CoordinateConverter converter,
            LocationPoolByIdFactory prefabPoolFactory)
        {
            _location = location;
            _injector = injector;
            _poolGameObject = poolGameObject;
            _converter = converter;
            _factory = prefabPoolFactory;
            _containerGameObjects = new Dictionary<Type, GameObject>(2);
        }

        public T Instantiate<T>(string id, GameObject prefab) where T : Component
        {
            T @object = _factory.Instantiate<T>(id, prefab);
            // Injection runs on every call, including for objects taken back out of the pool.
            _injector.Inject(@object);
            SetToContainer(typeof(T), @object.gameObject);
            
            return @object;
        }

        public void Dispose(string id, Component value)
        {
            _factory.Dispose(id, value);
        }

        private void SetToContainer(Type type, GameObject child)
        {
            GameObject container;
            // A container is created on first use, named after the type and parented under the
            // location, then reused for every later object of that type.
            if (!_containerGameObjects.TryGetValue(type, out container))
            {
                container = new GameObject(type.Name);
                _location.gameObject.AddChild(container);
                _containerGameObjects.Add(type, container);
            }

            container.AddChild(child);
        }
    }
}
