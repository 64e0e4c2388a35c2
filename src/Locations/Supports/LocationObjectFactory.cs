/*
 * Creates location objects from a pool, injects them, initializes them with the location and
 * coordinate converter, and parents them under a per-type container. The live objects are kept in
 * a set that can be enumerated. Dispose removes an object from that set and hands it back to the
 * pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Injection;
using Locations.Managers;
using UnityEngine;
using Utilities;

namespace Locations.Supports
{
    public class LocationObjectFactory : IEnumerable<LocationObject>
    {
		private readonly Location _location;
	    private readonly IInjector _injector;
	    private readonly Dictionary<Type, GameObject> _containerGameObjects;
	    private readonly CoordinateConverter _converter;
	    private readonly LocationPoolFactory _poolFactory;
		private readonly HashSet<LocationObject> _instances;

	    public LocationObjectFactory(Location location, 
		    IInjector injector, 
		    CoordinateConverter converter, 
		    LocationPoolFactory poolFactory)
        {
			_location = location;
            _injector = injector;
            _converter = converter;
		    _poolFactory = poolFactory;
            _containerGameObjects = new Dictionary<Type, GameObject>(2);
			_instances = new HashSet<LocationObject>();
		}

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        public T Instantiate<T>() where T : LocationObject
        {
	        T @object = _poolFactory.Instantiate<T>();
			_injector.Inject(@object);
			@object.InitializeObject(_injector, _location, _converter);
			SetToContainer(typeof(T), @object.gameObject);
			// Objects handed out are always active, whatever state the pool returned them in.
			if (!@object.gameObject.activeSelf)
			{
				@object.gameObject.SetActive(true);
			}

			// Because this is a HashSet, re-adding an instance that is already tracked has no
			// effect.
			_instances.Add(@object);
			return @object;
		}
		
		private void SetToContainer(Type type, GameObject child)
		{
			GameObject container;
			if (!_containerGameObjects.TryGetValue(type, out container))
			{
				container = new GameObject(type.Name);
				_location.gameObject.AddChild(container);
				_containerGameObjects.Add(type, container);
			}

			container.AddChild(child);
		}

	    public void Dispose(LocationObject locationObject)
	    {
			_instances.Remove(locationObject);
		    _poolFactory.Dispose(locationObject);
	    }

	    public IEnumerator<LocationObject> GetEnumerator()
	    {
		    // The HashSet enumerator is boxed and cast. Like any HashSet enumeration, it throws
		    // InvalidOperationException if Instantiate or Dispose changes the set meanwhile.
		    return (IEnumerator<LocationObject>) _instances.GetEnumerator();
	    }
    }
}
