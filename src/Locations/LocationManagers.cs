/*
 * Holds the LocationManager components of a location, mapping each into the location's injector
 * and into a dictionary keyed by exact runtime type. InitializeManagers injects every manager
 * before initializing any, then caches the building manager.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Managers;

namespace Locations
{
    public class LocationManagers : IDisposable
    {
        private readonly Location _location;
        private readonly IInjector _injector;
        private LocationManager[] _managers;
        /// <summary>
        /// Keyed by concrete type; if two managers share a type, the later one in the array wins.
        /// </summary>
        private Dictionary<Type, LocationManager> _hashSet;

        public LocationManagers(Location location, IInjector injector)
        {
            _location = location;
            _injector = injector;
            _hashSet = new Dictionary<Type, LocationManager>();

        }

        public LocationBuildingManager LocationBuildingManager { get; private set; }

        public void Load(LocationManager[] managers)
        {
            _managers = managers;
            foreach (var manager in managers)
            {
                _injector.Map(manager.GetType()).ToValue(manager);
                _hashSet[manager.GetType()] = manager;
            }
        }

        public void InitializeManagers(LocationManager[] managers)
        {
            foreach (var manager in managers)
                _injector.Inject(manager);
            foreach (var manager in managers)
                manager.InitializeManager(_location, this);
            // Null when no manager of exactly this type was loaded.
            LocationBuildingManager = Get<LocationBuildingManager>();
        }

        /// <summary>
        /// Returns null for types never loaded, and for all types after Dispose clears the
        /// dictionary.
        /// </summary>
        public LocationManager Get(Type type)
        {
            LocationManager locationManager;
            _hashSet.TryGetValue(type, out locationManager);
            return locationManager;
        }

        public T Get<T>() where T : LocationManager
        {
            // A base type that is not itself a key yields null rather than a subclass instance.
            return (T) Get(typeof (T));
        }

        /// <summary>
        /// Lookups are cleared first. A second call only clears an empty dictionary.
        /// </summary>
        public void Dispose()
        {
            _hashSet.Clear();
            if (_managers != null)
            {
                foreach (var manager in _managers)
                    manager.Dispose();
                _managers = null;
            }
        }
    }
}
