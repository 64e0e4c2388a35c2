/*
 * Each tracker holds a progress value and raises PROGRESS through its listener when that value
 * changes. The manager injects a tracker, subscribes to it, calls Start and later Stop.
 * NetProcessTracker polls the connection's buffer counts once per frame on a scheduled task.
 * LocationProcessTracker follows the loader of the current or next selected location. When that
 * location finishes loading, the location tracker asks the manager to stop every tracker at once,
 * which completes the preloader.
 */
using System;
using System.Collections;
using Injection;
using Locations;
using Net;
using Tasks;
using UnityEngine;

namespace Pirates.Managers
{
    /// <summary>
    /// Process tracker for PreloaderManager
    /// </summary>
    public class ProcessTracker
    {
        public event Action<ProcessTracker> PROGRESS
        {
            add
            {
                _listener.Add(value);
            }
            remove
            {
                _listener.Remove(value);
            }
        }

        public Tracker Id { get; private set; }

        public TrackerQueue Queue { get; private set; }

        public virtual float Progress { get; protected set; }
        private readonly OneListener<ProcessTracker> _listener = new OneListener<ProcessTracker>();

        public ProcessTracker(Tracker id, TrackerQueue queue)
        {
            Id = id;
            Queue = queue;
        }

        public virtual void Start()
        {

        }

        public virtual void Stop()
        {

        }

        public virtual void Reset()
        {

        }

        /// <summary>
        /// Passes the tracker itself rather than the value, so a subscriber reads Progress from it.
        /// </summary>
        protected void OnProgress()
        {
            _listener.Invoke(this);
        }
    }

    // Tracker loading process from NetConnection
    public class NetProcessTracker : ProcessTracker
    {
        [Inject]
        private NetConnection _netConnection;
        [Inject]
        private ITaskScheduler _taskScheduler;
        private bool _started;
        private ITask _coroutine;

        public NetProcessTracker(Tracker id) : base(id, TrackerQueue.Net)
        {

        }

        public override void Start()
        {
            // Aborts any earlier polling task first, so a repeated Start never leaves two loops
            // writing Progress.
            Stop();

            _started = true;
            _coroutine = _taskScheduler.Execute(OnFrame(), TaskThreadExecute.Main);
        }

        public override void Stop()
        {
            _started = false;

            if (_coroutine != null)
                _coroutine.Abort();
        }

        public override void Reset()
        {
            Stop();
        }

        private IEnumerator OnFrame()
        {
            while (true) {
                yield return new WaitForEndOfFrame();

                // The flag is checked after each frame wait, so Stop also ends the loop at its
                // next pass even if the task is still scheduled.
                if (!_started) {
                    yield break;
                }

                // The fraction of the expected packet already received; for example 512 of 2048
                // gives 0.25.
                Progress = (float)_netConnection.LoadBufferSize / _netConnection.ExpectPacketSize;

                OnProgress();
            }
        }
    }

    /// <summary>
    /// If your location has extra resources must be load befor log in
    /// </summary>
    public class LocationProcessTracker : ProcessTracker
    {
        [Inject]
        private PreloaderTrackerManager _trackerManager;
        [Inject]
        private LocationModel _locationModel;
        private Location _current;

        public LocationProcessTracker() : base(Tracker.Location, TrackerQueue.Location)
        {

        }

        public override void Start()
        {
            Location location = _locationModel.Current;
            // Uses an already selected location at once; otherwise it waits for the next
            // selection, and the handler drops that subscription so only one location is followed.
            if (location != null)
                LocationModel_SelectLocation(location);
            else
                _locationModel.SelectLocation += LocationModel_SelectLocation;
        }

        public override void Stop()
        {
            if (_current != null) {
                _current.LoaderInfo.PROGRESS -= LoaderInfo_PROGRESS;
                _current.LoaderInfo.LOADED -= LoaderInfo_LOADED;
                _current = null;

                // _current is cleared before this call, so a later Stop does nothing, and the
                // manager ignores this nested call while it is already stopping all trackers.
                _trackerManager.StopAllTrackers();
            }
        }

        public override void Reset()
        {
            // Detaches like Stop but does not ask the manager to stop the other trackers, so a
            // reload can start this tracker again.
            if (_current != null) {
                _current.LoaderInfo.PROGRESS -= LoaderInfo_PROGRESS;
                _current.LoaderInfo.LOADED -= LoaderInfo_LOADED;
                _current = null;
            }
        }

        private void LocationModel_SelectLocation(Location location)
        {
            _current = location;
            _locationModel.SelectLocation -= LocationModel_SelectLocation;

            location.LoaderInfo.PROGRESS += LoaderInfo_PROGRESS;
            location.LoaderInfo.LOADED += LoaderInfo_LOADED;

            // Reports the loader's current progress right away, so a partly loaded location does
            // not wait for its next event to show its progress.
            LoaderInfo_PROGRESS(_current.LoaderInfo.Progress);
        }

        private void LoaderInfo_LOADED()
        {
            _current.LoaderInfo.LOADED -= LoaderInfo_LOADED;

            // Ends the whole preloader; the manager's stop calls Stop here, which detaches
            // PROGRESS and clears _current.
            _trackerManager.StopAllTrackers();
        }

        private void LoaderInfo_PROGRESS(float progress)
        {
            Progress = progress;
            OnProgress();
        }
    }
}
