/*
 * Holds the LocationLogic components found under a location and wires them into the location's
 * injector. Load maps each logic under its concrete type. InitializeLogics then injects all of
 * them before calling InitializeLogic on any, passing the location and the update listener from
 * Location.Setups. Lookups return null when nothing matches, and Dispose disposes each logic and
 * drops the array.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Logics;

namespace Locations
{
    public class LocationLogics : IDisposable
    {
        private readonly Location _location;
        private readonly IInjector _injector;
        private readonly OneListener _updateListener;
        private LocationLogic[] _logics;

        public LocationLogics(Location location, IInjector injector,  OneListener updateListener)
        {
            _location = location;
            _injector = injector;
            _updateListener = updateListener;
        }

        public void Load(LocationLogic[] logics)
        {
            _logics = logics;
            foreach (var logic in logics)
                _injector.Map(logic.GetType()).ToValue(logic);
        }

        public void InitializeLogics(LocationLogic[] logics)
        {
            foreach (var logic in logics)
                _injector.Inject(logic);
            foreach (var logic in logics)
                logic.InitializeLogic(this, _location, _updateListener);
        }

        /// <summary>
        /// Matches the exact runtime type only, so asking for a base class finds nothing.
        /// </summary>
        public LocationLogic Get(Type type)
        {
            foreach (var logicBehaviour in _logics)
                if (logicBehaviour.GetType() == type)
                    return logicBehaviour;
            return null;
        }

        public T Get<T>() where T : LocationLogic
        {
            Type type = typeof (T);
            foreach (var logicBehaviour in _logics)
                if (logicBehaviour.GetType() == type)
                    return (T) logicBehaviour;
            return null;
        }

        /// <summary>
        /// Unlike Get, this uses an as-cast, so subclasses and interface implementations match.
        /// Null entries are skipped, and null is returned before Load.
        /// </summary>
        public T[] GetManagers<T>() where T : class
        {
            if (_logics == null)
                return null;
            var type = typeof (T);
            var list = new List<T>();
            foreach (var logicBehaviour in _logics)
            {
                if (logicBehaviour == null)
                    continue;
                var manager = logicBehaviour as T;
                if (manager != null)
                    list.Add(manager);
            }
            return list.ToArray();
        }

        /// <summary>
        /// A second call finds _logics null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_logics != null)
            {
                foreach (var logicBehaviour in _logics)
                    logicBehaviour.Dispose();
                _logics = null;
            }
        }
    }
}
