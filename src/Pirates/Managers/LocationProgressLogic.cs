/*
 * Collects timed processes from every location logic that implements ILocationProcess, plus an
 * internal marches process logic, and passes each new process on through the OnAddProcess event. A
 * process that starts while OnAddProcess has no subscriber is kept in a list, and AddMissedProcess
 * replays the kept processes and empties the list. Dispose unsubscribes from every source and
 * disposes the marches logic.
 */
using System;
using System.Collections.Generic;
using Locations;
using Locations.Logics;
using Pirates.Types;
using Pirates.UI.ProgressPanel;
using Utilities.ExtensionsMethods;

namespace Pirates.Managers
{
    public class LocationProgressLogic : Locations.Logics.LocationLogic
    {
        [Injection.Inject] private LocationLogics _locationLogics;
        [Injection.Inject] private Injection.IInject _inject;
        private MarchesProcessLogic _marchesProcessLogic;

        private List<ILocationProcess> _managers;

        private List<Process> _processes = new List<Process>();

        public event Action<Process> OnAddProcess;

        /// <summary>
        /// With a subscriber the process is raised at once; with none it is buffered in _processes
        /// for AddMissedProcess.
        /// </summary>
        private void OnAddProcessHander(Process process)
        {
            if (OnAddProcess != null)
            {
                OnAddProcess.Invoke(process);
            }
            else
            {
                _processes.Add(process);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Without a logic registry no source is hooked and _managers stays null, which Dispose
            // checks for.
            if (_locationLogics == null)
                return;

            _marchesProcessLogic = new MarchesProcessLogic();
            _inject.Inject(_marchesProcessLogic);
            

            // The registry's result is copied into a new list, so adding the marches logic does
            // not change what the registry returned.
            _managers = new List<ILocationProcess>(_locationLogics.GetManagers<ILocationProcess>());
            _managers.Add(_marchesProcessLogic);
            // Initialized before the loop below subscribes to ProcessStart, so a ProcessStart
            // raised during this call reaches no AddProcess handler.
            _marchesProcessLogic.Initialize();

            foreach (ILocationProcess process in _managers)
            {
                if (process == null)
                    continue;

                process.ProcessStart += AddProcess;
            }
        }

        public override void Dispose()
        {
            if (_managers != null)
            {
                foreach (ILocationProcess process in _managers)
                {
                    if (process == null)
                        continue;

                    process.ProcessStart -= AddProcess;
                }
            }

            if (_marchesProcessLogic != null)
            {
                _marchesProcessLogic.Dispose();
            }

            base.Dispose();
        }

        public void AddMissedProcess()
        {
            if (_processes.IsNullOrEmpty())
                return;

            foreach (var process in _processes)
            {
                // Entries that test false are skipped rather than forwarded.
                if (!process)
                    continue;
            
                OnAddProcessHander(process);
            }
            
            _processes.Clear();
        }
        
        private void AddProcess(int objectID, ProcessType processType, Locations.Components.IRemainingTime iRemaininTime,
            ILocationProcess process)
        {
            // Wraps the ProcessStart arguments in a Process, recording the object id, the process
            // type, its remaining-time source and the manager that started it.
            OnAddProcessHander(new Process
            {
                ObjectID = objectID,
                IRemainingTime = iRemaininTime,
                ProcessType = processType,
                ParentManager = process,
            });
        }
    }
}
