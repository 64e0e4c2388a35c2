/*
 * Base class for location logic components. InitializeLogic hands it the location and the logic
 * registry, and runs the subclass Initialize only when the current location state matches one of
 * the serialized game states. On a match, the shared update listener is wired to forward every
 * tick to the LogicTick subscribers, Initialized becomes true and the component is enabled.
 * Otherwise it is disabled and Initialized stays false.
 */
using System;
using System.Linq;
using Common;
using Injection;
using MVC;
using UnityEngine;

namespace Locations.Logics
{
    public class LocationLogic : MonoBehaviour, IDisposable
    {
        [Injection.Inject] LocationStateManager _locationStateManager;

        /// <summary>
        /// Location states stored as ints; an entry equal to LocationState.ALL accepts any state
        /// that is not null.
        /// </summary>
        [SerializeField, HideInInspector] private int[] _gameStates;

        private readonly OneListener _logicTickListener = new OneListener();

        /// <summary>
        /// Subscribers are kept in a OneListener so that Dispose can drop all of them with one
        /// RemoveAll.
        /// </summary>
        protected event Action LogicTick
        {
            add { _logicTickListener.Add(value); }
            remove { _logicTickListener.Remove(value); }
        }

        public bool Initialized { get; private set; }
        protected Location Location { get; private set; }
        protected LocationLogics Logics { get; private set; }

        public LocationLogic()
        {
        }

        public virtual void Dispose()
        {
            Location = null;
            Logics = null;

            Initialized = false;
            _logicTickListener.RemoveAll();
        }

        internal void InitializeLogic(LocationLogics locationLogics, Location location, OneListener updateListener)
        {
            Location = location;
            Logics = locationLogics;

            // Location and Logics are assigned before this check, so they are set after
            // InitializeLogic even when the state does not match.
            if (IsState(_locationStateManager.Current))
            {
                updateListener.Add(_logicTickListener.Invoke);
                Initialize();
                Initialized = true;
                enabled = true;
            }
            else
            {
                enabled = false;
            }
        }

        protected virtual void Initialize()
        {
        }

        private bool IsState(LocationState state)
        {
            if (state == null)
                return false;
            // A null current state never matches; otherwise each stored int is checked against ALL
            // or converted back to a LocationState and compared.
            return _gameStates.Any(item => item == (int) LocationState.ALL || state == State.GetState<LocationState>(item));
        }
    }
}
