/*
 * Carries a task's state between the TaskScheduler, its thread pools and the code waiting on the
 * task. The scheduler and pools write the state, the thread choice and the scheduler through
 * SetData and count steps with Tick; other code reads these through properties and asks for an end
 * with Abort. A reported completion is held back as CompletedAndWait until every task given to
 * WhenAll has completed or aborted. OnComplete and OnAbort notify the listeners of Complete or
 * Aborted and then drop the listeners of both events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using MVC.Logger;

namespace Tasks
{
    /// <summary>
    /// A unit of work run by a TaskScheduler: its enumerator is stepped on the main (tick) thread
    /// or a background thread. The scheduler and the thread pools write its state through SetData.
    /// </summary>
    public class Task : ITask
    {
        /// <summary>
        /// The keys SetData takes.
        /// </summary>
        public enum Markers
        {
            TaskSchedulerMarker,
            CurrentThreadExecuterMarker,
            NextThreadExecuterMarker,
            TaskStateMarker,
            LastStateMarker
        }

        /// <summary>
        /// Shared by all tasks; Interlocked.Increment gives each new task a distinct Id, starting
        /// with 1 for the first.
        /// </summary>
        private static int _lastId;

        private readonly OneListener<ITask> _completeListener = new OneListener<ITask>();
        private readonly OneListener<ITask> _abortedListener = new OneListener<ITask>();
        private readonly List<ITask> _waiting = new List<ITask>();
        private readonly int _startTime = Environment.TickCount;
        private int _ticks;
        private TaskState _state;

        protected IEnumerator _enumerator;

        public Task()
        {
            Id = Interlocked.Increment(ref _lastId);
        }

        public Task(IEnumerator enumerator, TaskThreadExecute execute = TaskThreadExecute.Main) : this()
        {
            _enumerator = enumerator;
            // Main by default, so the enumerator is stepped on the tick thread unless another
            // choice is passed.
            NextThreadExecute = execute;
        }

        public event Action<ITask> Complete { add { _completeListener.Add(value); } remove { _completeListener.Remove(value); } }
        public event Action<ITask> Aborted { add { _abortedListener.Add(value); } remove { _abortedListener.Remove(value); } }

        public ILogger Logger { get; set; }
        public IEnumerator Enumerator { get { return _enumerator; } }
        public int Id { get; private set; }
        public bool IsCompleted { get { return _state == TaskState.Completed; } }
        public bool IsAborted { get { return _state == TaskState.Aborted; } }
        public TaskThreadExecute CurrentThreadExecute { get; private set; }
        public TaskThreadExecute NextThreadExecute { get; private set; }
        public TaskState State { get { return _state; } }
        public int Ticks { get { return _ticks; } }

        /// <summary>
        /// Milliseconds since the task was made.
        /// </summary>
        public int LifeTime { get { return Environment.TickCount - _startTime; } }
        public object LastState { get; private set; }
        public TaskScheduler Scheduler { get; private set; }
        /// <summary>
        /// A copy taken under the lock, so WhenAll may add tasks meanwhile.
        /// </summary>
        public IEnumerable<ITask> Waiting { get { lock (_waiting) { return _waiting.ToArray(); } } }

        /// <summary>
        /// A task that has not ended yet is aborted by the pool that runs it.
        /// </summary>
        public void Abort()
        {
            // In any other state the call does nothing, so aborting a task that already completed
            // or aborted leaves it as it is.
            if (_state == TaskState.Running || _state == TaskState.CompletedAndWait)
            {
                _state = TaskState.AbortRequested;
            }
        }

        /// <summary>
        /// The task completes only once each of these tasks has completed or aborted too.
        /// </summary>
        public void WhenAll(params ITask[] tasks)
        {
            lock (_waiting)
            {
                // Lists add up over calls and keep duplicates; when no tasks are given, nothing is
                // waited for.
                _waiting.AddRange(tasks);
            }
        }

        internal void Tick()
        {
            // Atomic, so ticks from concurrent threads are all counted.
            Interlocked.Increment(ref _ticks);
        }

        internal void SetData(Markers marker, object value)
        {
            switch (marker)
            {
                case Markers.TaskSchedulerMarker:
                    // Each case casts value to the type of its property, so a value of an
                    // unrelated type throws InvalidCastException.
                    Scheduler = (TaskScheduler)value;
                    break;
                case Markers.CurrentThreadExecuterMarker:
                    CurrentThreadExecute = (TaskThreadExecute)value;
                    break;
                case Markers.NextThreadExecuterMarker:
                    NextThreadExecute = (TaskThreadExecute)value;
                    break;
                case Markers.LastStateMarker:
                    LastState = value;
                    break;
                case Markers.TaskStateMarker:
                    var state = (TaskState)value;
                    // A finished enumerator waits for the tasks given to WhenAll.
                    if (state == TaskState.Completed && !WaitingEnded())
                    {
                        // For example, after WhenAll(t1, t2) with t1 completed and t2 running,
                        // Completed is stored as CompletedAndWait; a later Completed is checked
                        // again.
                        state = TaskState.CompletedAndWait;
                    }
                    _state = state;
                    break;
            }
        }

        internal virtual void OnComplete()
        {
            try
            {
                _completeListener.Invoke(this);
            }
            finally
            {
                // Cleared in finally, so the listeners of both events are dropped even when a
                // handler throws; the exception still propagates.
                _completeListener.RemoveAll();
                _abortedListener.RemoveAll();
            }
        }

        internal virtual void OnAbort()
        {
            try
            {
                _abortedListener.Invoke(this);
            }
            finally
            {
                _completeListener.RemoveAll();
                _abortedListener.RemoveAll();
            }
        }

        private bool WaitingEnded()
        {
            lock (_waiting)
            {
                // True for an empty list, so a task without WhenAll completes at once.
                return _waiting.TrueForAll(task => task.IsCompleted || task.IsAborted);
            }
        }
    }
}
