/*
 * Forwards processes from the local player's location progress logic to OnAddProcess subscribers,
 * and buffers them while nobody is subscribed. A location selection attaches this manager to the
 * location's unload event and swaps the logic subscription. When that location unloads,
 * OnReloadLocation is raised. AddMissedProcess later replays the buffered processes.
 */
using System;
using System.Collections.Generic;
using Locations;
using Managers;
using Pirates.UI.ProgressPanel;
using UnityEngine;
using Injection;
using Utilities.ExtensionsMethods;

namespace Pirates.Managers
{
    public sealed class ProgressManager : Manager
    {
        public event Action<Process> OnAddProcess;

        public event Action OnReloadLocation;

        [Inject]
        private LocationModel _locationModel;

        private LocationProgressLogic _locationProgressLogic;

        private void OnAddProcessHander(Process process)
        {
            // With no subscriber, the process is kept in _processes until AddMissedProcess replays
            // it.
            if (OnAddProcess != null)
                OnAddProcess(process);
            else
                _processes.Add(process);
        }

        private void OnReloadLocationHander()
        {
            OnReloadLocation.SafeInvoke();
        }

        private LocationProgressLogic LocationProgressLogic
        {
            set
            {
                // Moves the handler from the old logic to the new one, so at most one logic feeds
                // this manager; assigning null only detaches.
                if (_locationProgressLogic != null)
                    _locationProgressLogic.OnAddProcess -= OnAddProcessHander;

                _locationProgressLogic = value;

                if (_locationProgressLogic != null)
                    _locationProgressLogic.OnAddProcess += OnAddProcessHander;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            if (_locationModel != null)
                _locationModel.SelectLocation += LocationLoading;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_locationModel != null)
                _locationModel.SelectLocation -= LocationLoading;
        }

        private void LocationLoading(Location location)
        {
            // Ignores locations that are not the player's own and locations without logics.
            if (location == null || !location.IsSelf || location.Logics == null)
                return;

            _myLocation = location;

            location.Unload += LocationUnload;
            LocationProgressLogic = location.Logics.Get<LocationProgressLogic>();
        }

        private Location _myLocation;

        private void LocationUnload(Location location)
        {
            if (location != null)
                location.Unload -= LocationUnload;

            OnReloadLocationHander();
        }

        private List<Process> _processes = new List<Process>();

        public void AddMissedProcess()
        {
            // Lets the logic resend its own missed processes before the buffered ones are
            // replayed.
            if (_locationProgressLogic != null)
                _locationProgressLogic.AddMissedProcess();

            if (_processes.IsNullOrEmpty())
                return;

            foreach (var process in _processes)
            {
                // Skips entries whose implicit bool check is false.
                if (!process)
                    continue;

                OnAddProcessHander(process);
            }

            // Cleared after the loop so the buffer is replayed only once.
            _processes.Clear();
        }
    }
}
