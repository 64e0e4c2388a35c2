/*
 * Base MonoBehaviour for components on location objects, holding the object and location they
 * serve. InitializeComponent stores both and clears the disposed flag before calling the
 * Initialize hook, so subclasses can already use LocationObject and Location there.
 */
using System;
using UnityEngine;

namespace Locations.Components
{
    public class LocationObjectComponent : MonoBehaviour, IDisposable
    {
        private LocationObject _locationObject;
		private Location _location;
        private bool _disposed;

        public LocationObjectComponent() {
        }

        public virtual void Dispose() {
        }

        protected virtual void Initialize() {
        }

        internal void InitializeComponent(LocationObject locationObject, Location location) {
            _locationObject = locationObject;
			_location = location;
            _disposed = false;
            Initialize();
        }

        /// <summary>
        /// Only marks the component as disposed; the virtual Dispose is not called from here.
        /// </summary>
        internal void DisposeComponent() {
            _disposed = true;
        }

        public bool Disposed {
			get {
				return _disposed;
			}
		}

        public bool DontDestroy {
            get;
            protected set;
        }

		public Location Location {
			get {
				return _location;
			}
		}

		public LocationObject LocationObject {
			get {
				return _locationObject;
			}
		}
    }
}
