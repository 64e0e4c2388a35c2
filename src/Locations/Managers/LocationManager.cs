/*
 * Base for location managers. A manager initializes only when the current location state is listed
 * in its serialized _gameStates, or when ALL is listed; otherwise its component is disabled.
 */
using System;
using Injection;
using UnityEngine;

namespace Locations.Managers {
    public class LocationManager: MonoBehaviour, IDisposable {

        #region State
        
        [Inject]
        private LocationStateManager _locationStateManager;

        [HideInInspector]
        [SerializeField]
        private int[] _gameStates;

        #endregion

        /// <summary>
        /// Initialized becomes true only after Initialize returns, so code inside Initialize still
        /// sees it as false.
        /// </summary>
        internal void InitializeManager(Location location, LocationManagers locationManagers) {
            Location = location;
            Managers = locationManagers;
            if (IsState(_locationStateManager.Current)) {
                Initialize();
                Initialized = true;
                enabled = true;
            }
            else {
                enabled = false;
            }
        }

        #region Properties

        public bool Initialized { get; private set; }

        protected Location Location { get; private set; }

        protected LocationManagers Managers { get; private set; }

        #endregion // Properties

        protected virtual void Initialize() {}

        public virtual void Dispose() {
            Location = null;
            Managers = null;
            Initialized = false;
        }

        /// <summary>
        /// A null state never matches; one ALL entry matches any state.
        /// </summary>
        private bool IsState(LocationState state) {
            if (state == null) return false;
            foreach (int stateType in _gameStates) {
                if (stateType == LocationState.ALL || state == LocationState.GetState<LocationState>(stateType))
                    return true;
            }
            return false;
        }

    }
}
