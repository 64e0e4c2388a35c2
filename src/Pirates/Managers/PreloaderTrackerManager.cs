using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Managers;
using Net;
using Tasks;
using UnityEngine;

namespace Pirates.Managers
{
    /// <summary>
    /// On registered new application it will load resourses before login page. If we need wait EF or something before login page - We need register TackerId.
    /// After all tracker completed login page should be appeared and will hide PreloaderTracker. Each tracker determine how many progress loading need
    /// </summary>
    public class PreloaderTrackerManager : Manager
    {
        /// <summary>
        /// When anybody change progressing all tracker will be called.
        /// </summary>
        public event Action<float> PROGRESS
        {
            add
            {
                _progressListener.Add(value);
            }
            remove
            {
                _progressListener.Remove(value);
            }
        }

        /// <summary>
        /// When all tracker will completed call Completed function.
        /// </summary>
        public event Action COMPLETED {
            add {
                _completedListener.Add(value);
            }
            remove {
                _completedListener.Remove(value);
            }
        }

        public event Action INITIALIZE {
            add
            {
                _initiliazeListener.Add(value);
            }
            remove
            {
                _initiliazeListener.Remove(value);
            }
        }

        public event Action<bool> LOADING_SHOWED
        {
            add
            {
                _showLoadingListener.Add(value);
            }
            remove
            {
                _showLoadingListener.Remove(value);
            }
        }

        public event Action<bool> BLACK_SCREEN_SHOWED
        {
            add
            {
                _showBlackScreenListener.Add(value);
            }
            remove
            {
                _showBlackScreenListener.Remove(value);
            }
        }

        /// <summary>
        /// Trackers are already preparing.
        /// </summary>
        public List<ProcessTracker> Trackers {
            get {
                // Returns a new list on every read, so callers may keep or change it without
                // touching the pooled lists used inside.
                return GetTrackers(new List<ProcessTracker>());
            }
        }

        /// <summary>
        /// Count of trackers are preparing.
        /// </summary>
        public int TrackerCount {
            get {
                // The pooled list must go back through PushList before returning; the count is
                // read first because the list is reused after the push.
                List<ProcessTracker> result = GetList();
                int r = result.Count;
                PushList(result);
                return r;
            }
        }

        [Inject]
        private ITaskScheduler _taskScheduler;
        [Inject]
        private IInjector _injector;
        [Inject]
        private NetConnection _connection;
        // When loading start - we not knew max count current tracker. Store _total number after they will be reduse/
        private float _progress;
        private int _total;
        private bool _stopAll;
        private bool _completed;
        // All active trackers.
        private readonly Dictionary<TrackerQueue, LinkedQueue<ProcessTracker>> _trackers = new Dictionary<TrackerQueue, LinkedQueue<ProcessTracker>>(8);
        // When progressing update - all linster was notificated.
        private readonly OneListener<float> _progressListener = new OneListener<float>();
        // When all queue completed anybody will call complete handler
        private readonly OneListener _completedListener = new OneListener();
        // Start preloader with login page
        private readonly OneListener _initiliazeListener = new OneListener();
        private readonly OneListener<bool> _showLoadingListener = new OneListener<bool>();
        private readonly OneListener<bool> _showBlackScreenListener = new OneListener<bool>();

        public PreloaderTrackerManager() {
        }

        /// <summary>
        /// Add process tracker to preloader(must be called before start)
        /// </summary>
        /// <param name="processTracker">Process tracker.</param>
        public void Register(ProcessTracker processTracker) {
            LinkedQueue<ProcessTracker> list;

            // Special queues - all tasks run one after another
            if (!_trackers.TryGetValue(processTracker.Queue, out list)) {
                list = new LinkedQueue<ProcessTracker>();

                _trackers.Add(processTracker.Queue, list);
            }

            // A tracker whose Id is already in its queue is ignored, so registering the same Id
            // twice keeps only the first instance.
            if (list.All(t => t.Id != processTracker.Id)) {
                // Store
                list.Enqueue(processTracker);
            }
        }

        /// <summary>
        /// Strart preloader tracker
        /// </summary>
        /// <param name="tracker">Tracker.</param>
        public void StartTracker(Tracker tracker) {
            // _total is fixed on the first start after trackers exist and is not lowered as
            // trackers finish, so CurrentStep and the progress fraction grow. With 4 trackers, two
            // finished gives CurrentStep 2.
            if (_total == 0 && TrackerCount != 0) {
                _total = TrackerCount;
            }

            List<ProcessTracker> result = GetList();

            // Only the tracker's Id is matched, across all queues; an Id that was never registered
            // or has already been removed does nothing.
            ProcessTracker processTracker = result.FirstOrDefault(t => t.Id == tracker);

            PushList(result);

            if (processTracker != null) {
                // Injection must come before Start, because Start in the subclasses uses injected
                // fields.
                _injector.Inject(processTracker);

                // Subscribe to tracker event listener
                processTracker.PROGRESS += OnProgressTrackerHandler;

                // Strat it!
                processTracker.Start();
            }
        }

        /// <summary>
        /// Stop current progress if it necessary.
        /// </summary>
        /// <param name="tracker">Tracker.</param>
        public void StopTracker(Tracker tracker) {
            List<ProcessTracker> result = GetList();

            ProcessTracker processTracker = result.FirstOrDefault(t => t.Id == tracker);

            PushList(result);

            if (processTracker != null) {
                // Unssibscribe
                processTracker.PROGRESS -= OnProgressTrackerHandler;

                // Stop it!
                processTracker.Stop();

                // The queue entry is kept even when it becomes empty, so a later Register for that
                // queue reuses it.
                LinkedQueue<ProcessTracker> list = _trackers[processTracker.Queue];

                // remove it from list
                list.Remove(processTracker);

                // The next tracker in the same queue is started only after the stopped one has
                // been removed, so Peek returns the next one rather than the one just stopped.
                if (list.Count != 0) {
                    // run another tracker if it exists
                    StartTracker(list.Peek().Id);
                }
            }

            // Progress is recalculated before the completion check, so listeners see the finished
            // step before Complete forces 1.0.
            UpdateProgress();

            // All preloader is comleted
            if (TrackerCount == 0) {
                Complete();
            }
        }

        /// <summary>
        /// When we want to hide login page we will stop all request.
        /// </summary>
        public void StopAllTrackers() {
            // LocationProcessTracker.Stop calls back into this method while the loop is stopping
            // it; the flag makes that nested call do nothing. It is cleared afterwards so a later
            // reload can stop everything again.
            if (!_stopAll) {// Prevent calling mulitiply time.
                _stopAll = true;

                List<ProcessTracker> result = GetList();

                foreach (ProcessTracker processTracker in result) {
                    processTracker.PROGRESS -= OnProgressTrackerHandler;

                    processTracker.Stop();

                    // Removing from the queue while looping is allowed because the loop runs over
                    // a pooled copy, not over the queues themselves.
                    _trackers[processTracker.Queue].Remove(processTracker);
                }

                PushList(result);

                Complete();

                _stopAll = false;
            }
        }

        public void ShowLoading()
        {
            _showLoadingListener.SafeInvoke(true);
        }

        public void HideLoading()
        {
            _showLoadingListener.SafeInvoke(false);
        }

        public void ShowBlackScreen()
        {
            _showBlackScreenListener.SafeInvoke(true);
        }

        public void HideBlackScreen()
        {
            _showBlackScreenListener.SafeInvoke(false);
        }

        /// <summary>
        /// All preloader is comleted
        /// </summary>
        protected void Complete() {
            // Runs at most once until Reset clears the flag, so COMPLETED fires once per load even
            // if StopTracker and StopAllTrackers both reach here.
            if (!_completed) {
                _completed = true;
                // Set before UpdateProgress so the progress value, which only rises, cannot drop
                // below 1 once completion is reached.
                _progress = 1.0f;

                UpdateProgress();
                OnCompleted();
            }
        }

        /// <summary>
        /// Which queue has uncompleted progressing.
        /// </summary>
        /// <param name="result">Result.</param>
        public List<TrackerQueue> InProgress(List<TrackerQueue> result = null) {
            if (result == null) {
                result = new List<TrackerQueue>();
            }

            List<ProcessTracker> list = GetList();

            foreach (ProcessTracker processTracker in list) {
                float progress = processTracker.Progress;

                // if process tracker has uncompleted progressing.
                if (progress > 0.0f && progress < 1.0f) {
                    result.Add(processTracker.Queue);
                }
            }

            PushList(list);

            return result;
        }

        /// <summary>
        /// Current tracker statistic(completed step)
        /// </summary>
        /// <value>The current step.</value>
        public int CurrentStep {
            get {
                // Before any tracker has started, _total is 0 and this can be negative.
                return _total - TrackerCount;
            }
        }

        /// <summary>
        /// Total tracker number(total one-type progressing).
        /// </summary>
        /// <value>The total step.</value>
        public int TotalStep {
            get {
                return _total;
            }
        }

        /// <summary>
        /// Common progress.
        /// </summary>
        /// <value>The progress.</value>
        public float Progress {
            get {
                return _progress;
            }
        }

        /// <summary>
        /// Is Preloader has completed?
        /// </summary>
        /// <value><c>true</c> if this preloader has completed; otherwise, <c>false</c>.</value>
        public bool Completed {
            get {
                return _completed;
            }
        }

        protected void OnProgress() {
            _progressListener.Invoke(Progress);
        }

        protected void OnCompleted() {
            _completedListener.Invoke();
        }

        private void OnProgressTrackerHandler(ProcessTracker tracker) {
            // When tracker progress was updated
            UpdateProgress();
        }

        private List<ProcessTracker> GetTrackers(List<ProcessTracker> result) {
            if (result == null) {
                result = new List<ProcessTracker>();
            }

            foreach (KeyValuePair<TrackerQueue, LinkedQueue<ProcessTracker>> pair in _trackers) {
                result.AddRange(pair.Value);
            }

            return result;
        }

        private List<ProcessTracker> GetList() {
            return GetTrackers(ListPool<ProcessTracker>.Pop());
        }

        private void PushList(List<ProcessTracker> list) {
            ListPool<ProcessTracker>.Push(list);
        }

        // Calculate progress.
        private void UpdateProgress() {
            // Finished trackers count as whole steps and running ones add their own fraction. With
            // _total 4, one removed and the others at 0.5, 0, 0: 1/4 + 0.5/4 = 0.375. If _total is
            // 0 the float division gives NaN, and NaN never passes the >= check below.
            float progress = ((float)(_total - TrackerCount)) / _total;

            List<ProcessTracker> result = GetList();

            foreach (ProcessTracker processTracker in result) {
                progress += processTracker.Progress / _total;
            }

            PushList(result);

            // Progress only rises: a smaller value, such as a tracker that restarts, is dropped
            // and no event is sent.
            if (progress >= _progress) {
                _progress = progress;

                OnProgress();
            }
        }

        private void Reset()
        {
            List<ProcessTracker> result = GetList();

            foreach (var tracker in result)
                tracker.Reset();

            PushList(result);

            // _total and _progress are kept; because progress only rises, a reload will not report
            // values below the previous peak.
            _completed = false;
            _stopAll = false;
        }

        /// <summary>
        /// Start Prelodaer
        /// </summary>
        protected override void Initialize() {
            Reset();

            Register(new LocationProcessTracker());
            Register(new NetProcessTracker(Tracker.CheckSum));
            Register(new NetProcessTracker(Tracker.Initialization));
            Register(new NetProcessTracker(Tracker.Localization));

            // Trackers are started directly rather than through their queues, so every registered
            // tracker, including each one in the Net queue, runs at once.
            StartTracker(Tracker.CheckSum);
            StartTracker(Tracker.Localization);
            StartTracker(Tracker.Initialization);
            // Location starts last, after the trackers that can finish earlier are already
            // running, because its LOADED event stops all trackers.
            StartTracker(Tracker.Location);

            _initiliazeListener.Invoke();
        }

        public void Reload()
        {
            Reset();

            // Reload does not register trackers again; it restarts the ones still held in the
            // queues, and any already removed are not started.
            StartTracker(Tracker.CheckSum);
            StartTracker(Tracker.Localization);
            StartTracker(Tracker.Initialization);
            StartTracker(Tracker.Location);

            _initiliazeListener.Invoke();
        }
    }
}
