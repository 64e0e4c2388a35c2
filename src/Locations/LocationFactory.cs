/*
 * Creates and recycles Location components through a stack pool. Get reuses a pooled location if
 * one exists; otherwise it instantiates the prefab and resets its transform. It then injects the
 * location, writes the shared cell size, pivot, pool object, model and pool factory through
 * Setups, and parents it under the root, after which the caller still has to call Load. Dispose
 * moves the location under the pool object, disposes it and pushes it back for the next Get.
 */
using System.Collections.Generic;
using Injection;
using Locations.Data;
using UnityEngine;

namespace Locations
{
    public class LocationFactory
    {
        private readonly IInjector  _injector;
        private readonly LocationModel _locationModel;
        private readonly GameObject _rootGameObject;
        private readonly GameObject _poolGameObject;
        private readonly float _cellSize;
        private readonly Vector2 _pivot;
        private readonly LocationPoolFactory _poolFactory;
        private readonly LocationViewFactory _locationViewFactory;
        /// <summary>
        /// Initial capacity only; the stack grows as needed.
        /// </summary>
        private readonly Stack<Location> _poolLocations = new Stack<Location>(2); 
        
        public LocationFactory(IInjector  injector, LocationModel locationModel, GameObject rootGameObject, GameObject poolGameObject,  float cellSize, Vector2 pivot, LocationPoolFactory poolFactory, LocationViewFactory locationViewFactory)
        {
            _injector = injector;
            _locationModel = locationModel;
            _rootGameObject = rootGameObject;
            _poolGameObject = poolGameObject;
            _cellSize = cellSize;
            _pivot = pivot;
            _poolFactory = poolFactory;
            _locationViewFactory = locationViewFactory;
            // Keeps the pool object inactive, so locations and children parked under it are
            // hidden.
            _poolGameObject.SetActive(false);
        }
        
        public Location Get(GameObject prefab)
        {
            Location location;
            // A pooled location is returned whatever prefab is passed, so the prefab matters only
            // when the pool is empty.
            if (_poolLocations.Count != 0) location = _poolLocations.Pop();
            else
            {
                var newLocation = Object.Instantiate(prefab);
                var newLocationTransform = newLocation.transform;
                newLocationTransform.localEulerAngles = Vector3.zero;
                newLocationTransform.localPosition = Vector3.zero;
                newLocationTransform.localScale = Vector3.one;
                location = newLocation.GetComponent<Location>();
            }
            // Injection and the Setups values are applied on every Get, for new and reused
            // instances alike, because Location.Load reads them.
            _injector.Inject(location);
            location.Setups.CellSize = _cellSize;
            location.Setups.Pivot = _pivot;
            location.Setups.PoolGameObject = _poolGameObject;
            location.Setups.LocationModel = _locationModel;
            location.Setups.PoolFactory = _poolFactory;
            
            location.gameObject.SetParent(_rootGameObject);
            
            return location;
        }
        
        public void Dispose(Location location)
        {
            // Reparented before Dispose, and Dispose itself sets Selected false, which deactivates
            // the location.
            location.gameObject.SetParent(_poolGameObject);
            location.Dispose();
            _poolLocations.Push(location);
        }
    }
}
