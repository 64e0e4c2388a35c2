/*
 * Runs tasks built from enumerators, actions or functions on two pools: a tick pool stepped from
 * the timer's TICK event and a background pool. Tasks started through the Run methods with newTask
 * set, or with no task given, are recorded in a synchronized list shared with both pools. The tick
 * pool removes tasks from that list when they finish or abort, and Tasks returns a compacted
 * snapshot of it. QueueTask goes through TaskSchedulerQueue instead, which runs tasks one at a
 * time. Dispose unsubscribes from the timer, clears the queue and aborts every recorded task.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MVC.Logger;
using Environments;
using Managers;

namespace Tasks
{
    public class TaskScheduler : IDisposable, ITaskScheduler
    {
        public TaskScheduler(ITimer timer, ThreadEnvironment environment, ILogger logger)
        {
            // The scheduler has to be created on the thread that ThreadEnvironment checks for.
            environment.AssertEnviromentThread ();
            _timer = timer;
            _environment = environment;
            _logger = logger;
            _taskSchedulerQueue = new TaskSchedulerQueue (this);
            // Starts with a capacity of 32; the same list instance is shared with both pools.
            _syncTaskList = new SynchronizedList<Task> (new List<Task>(32));
            _taskBackgroundThreadPool = new TaskBackgroundThreadPool (_syncTaskList, _logger);
            _taskTickPool = new TaskTickThreadPool (_syncTaskList, _logger);

            // Subscribed last, after the pools exist, because Timer_TICK steps the tick pool.
            _timer.TICK += Timer_TICK;
        }

        #region ITaskScheduler implementation

        public Task[] Tasks
        {
            get
            {
                Task [] tasks;

                // The copy is taken under the list's lock; compaction then works on this private
                // array.
                lock (_syncTaskList.SyncRoot)
                {
                    tasks = new Task[_syncTaskList.Count];
                    _syncTaskList.CopyTo (tasks, 0);
                }

                // Compaction keeps order and startIndex counts the entries kept. For example, [a,
                // null, b] puts b at 1, leaving startIndex 2, and is resized to [a, b].
                int startIndex = 0;
                int index = 0;
                
                for (; index < tasks.Length; index ++)
                {
                    Task task = tasks [index];
                    if (task == null)
                        continue;
                    
                    // moving null items to back
                    if (startIndex != index)
                    {
                        tasks [startIndex] = task;
                        tasks [index] = null;
                    }
                    startIndex ++;
                }
                if (startIndex != index)
                {
                    Array.Resize (ref tasks, startIndex);
                }

                return tasks;
            }
        }

        public void QueueTask (Task task)
        {
            // Only a missing logger is filled in; a logger set by the caller is kept.
            if (task.Logger == null)
            {
                task.Logger = _logger;
            }

            // Queued tasks run one after another, and the queue starts this one right away if
            // nothing is running.
            _taskSchedulerQueue.Enqueue (task);
        }

        public bool TryDequeue(Task task)
        {
            // For the queued task that is running, this asks it to abort and returns true.
            // Otherwise it removes a waiting task and reports whether that task was found.
            return _taskSchedulerQueue.TryDequeue (task);
        }

        /// <summary>
        /// With no delay the action becomes a one-step enumerator: it is called on the first step,
        /// and the task ends on that same step.
        /// </summary>
        public ITask Execute (Action action, TaskThreadExecute execute = TaskThreadExecute.Main)
        {
            Task task = new Task () {
                Logger = _logger
            };

            IEnumerator enumerator = new TaskThreadActionWrapper (action);

            if (execute == TaskThreadExecute.Background)
            {
                return RunInBackgroundThread (enumerator, task, newTask: true);
            }

            return RunInTickThread (enumerator, task, newTask: true);
        }

        /// <summary>
        /// The wrapper writes the function's return value into task.Result. The as cast returns the
        /// same Task&lt;T&gt; object that was passed in.
        /// </summary>
        public ITask<T> Execute<T> (Func<T> function, TaskThreadExecute execute = TaskThreadExecute.Main)
        {
            Task<T> task = new Task<T> () {
                Logger = _logger
            };
            IEnumerator enumerator = new TaskThreadFuncWrapper<T> (function, task);

            if (execute == TaskThreadExecute.Background)
            {
                return RunInBackgroundThread (enumerator, task, newTask: true) as Task<T>;
            }
            
            return RunInTickThread (enumerator, task, newTask: true) as Task<T>;
        }

        public ITask Execute (Action<Task> action, TaskThreadExecute execute = TaskThreadExecute.Main)
        {
            Task task = new Task () {
                Logger = _logger
            };
            IEnumerator enumerator = new TaskThreadActionWrapper (action, task);
            if (execute == TaskThreadExecute.Background)
            {
              return RunInBackgroundThread (enumerator, task, newTask: true);
            }
            
            return this.RunInTickThread (enumerator, task, newTask: true);
        }

        public ITask<T> Execute<T> (Func<Task<T>, T> function, TaskThreadExecute execute = TaskThreadExecute.Main)
        {
            Task<T> task = new Task<T> ()
            {
                Logger = _logger
            };
            IEnumerator enumerator = new TaskThreadFuncWrapper<T> (function, task);
            if (execute == TaskThreadExecute.Background)
            {
              return RunInBackgroundThread (enumerator, task, newTask: true) as Task<T>;
            }
            
            return RunInTickThread (enumerator, task, newTask: true) as Task<T>;
        }

        public ITask Execute (IEnumerator enumerator, TaskThreadExecute execute = TaskThreadExecute.Main)
        {
            // A null enumerator is rejected here; a null action in the other overloads just gives
            // a task that ends without doing anything.
            if (enumerator == null)
                throw new ArgumentNullException ();

            if (execute == TaskThreadExecute.Background)
            {
                return this.RunInBackgroundThread (enumerator, new Task () {
                    Logger = _logger
                }, newTask: true);
            }

            return this.RunInTickThread (enumerator, new Task () {
                Logger = _logger
            }, newTask: true);
            
        }

        /// <summary>
        /// Delayed actions always run on the tick pool. The wrapper first yields a TaskWait for the
        /// delay and then calls the action.
        /// </summary>
        public ITask Execute (Action action, int delayMilliseconds)
        {
            Task task = new Task () {
                Logger = _logger
            };
            TaskThreadDelayActionWrapper actionWrapper = new TaskThreadDelayActionWrapper (action, delayMilliseconds);

            return RunInTickThread (actionWrapper, task, newTask: true);
        }

        public ITask Execute (Action action, float delaySeconds)
        {
            Task task = new Task () {
                Logger = _logger
            };
            // Seconds are truncated to milliseconds; 0.25 becomes 250.
            TaskThreadDelayActionWrapper actionWrapper = new TaskThreadDelayActionWrapper (action, (int) ( delaySeconds * 1000.0f ));
            
            return RunInTickThread (actionWrapper, task, newTask: true);
        }

        #endregion

        #region Internal

        /// <summary>
        /// With a null task, a new one is created and recorded. An existing task is recorded only
        /// when newTask is true, so a task handed over from the other pool is not listed twice; the
        /// tick pool hands tasks over on TaskBackgroundThread.
        /// </summary>
        internal Task RunInTickThread (IEnumerator enumerator, Task task, bool newTask = false)
        {
            if (task == null)
            {
                task = new Task () {
                    Logger = _logger
                };
                _syncTaskList.Add(task);
            } else if (newTask)
            {
                _syncTaskList.Add(task);
            }

            // The markers record the owning scheduler and the pool the task runs on next; the tick
            // pool reads task.Scheduler when it hands a task over.
            task.SetData (Task.Markers.TaskSchedulerMarker, this);
            task.SetData (Task.Markers.NextThreadExecuterMarker, TaskThreadExecute.Main);
            _taskTickPool.Run (enumerator, task);
            return task;
        }

        internal Task RunInBackgroundThread (IEnumerator enumerator, Task task, bool newTask = false)
        {
            if (task == null)
            {
                task = new Task () {
                    Logger = _logger
                };
                _syncTaskList.Add(task);
            } else if (newTask)
            {
                _syncTaskList.Add(task);
            }

            task.SetData (Task.Markers.TaskSchedulerMarker, this);
            task.SetData (Task.Markers.NextThreadExecuterMarker, TaskThreadExecute.Background);
            _taskBackgroundThreadPool.Run (enumerator, task);
            return task;
        }

        /// <summary>
        /// Starts an existing task on the pool named by its NextThreadExecute, reusing its own
        /// enumerator, and does not record it again. Any other value returns null without running
        /// the task.
        /// </summary>
        internal Task RunTask (Task task)
        {
            switch (task.NextThreadExecute)
            {
                case TaskThreadExecute.Main:
                    return RunInTickThread (task.Enumerator, task);
                case TaskThreadExecute.Background:
                    return RunInBackgroundThread (task.Enumerator, task);
                default:
                    return null;
            }
        }
        
        #endregion

        #region Field

        private ITimer _timer;
        private readonly ThreadEnvironment _environment;
        private readonly ILogger _logger;
        private TaskBackgroundThreadPool _taskBackgroundThreadPool;
        private TaskTickThreadPool _taskTickPool;
        private SynchronizedList<Task> _syncTaskList;
        private TaskSchedulerQueue _taskSchedulerQueue;

        #endregion

        #region Private
     
        private void Timer_TICK()
        {
            ExecuteTaskTickPool ();
        }

        private void ExecuteTaskTickPool ()
        {
            this._taskTickPool.Tick ();
        }
        
        #endregion

        #region IDisposable implementation

        public void Dispose ()
        {
            // The null check on _timer makes the work run once; later calls find it null and do
            // nothing.
            if (this._timer != null)
            {
                this._timer.TICK -= Timer_TICK;
                this._timer = null;
                this._taskSchedulerQueue.Clear ();
                this._taskSchedulerQueue = null;
                
                // Held while aborting and clearing, so no other code locking SyncRoot changes the
                // list during the walk.
                lock (_syncTaskList.SyncRoot)
                {
                    foreach (Task task in _syncTaskList)
                    {
                        task.Abort ();
                    }
                    this._syncTaskList.Clear ();
                }
                
                // The fields are null afterwards, so the scheduler must not be used after Dispose.
                this._syncTaskList = null;
                this._taskTickPool = null;
                this._taskBackgroundThreadPool = null;
            }
        }

        #endregion

    }
}
