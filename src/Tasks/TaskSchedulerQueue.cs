/*
 * Runs the scheduler's queued tasks strictly one at a time. Enqueue adds a task unless it is
 * already waiting, and starts it immediately when nothing is running. When the running task
 * completes or aborts, its handlers are detached and the next waiting task is dequeued and handed
 * to the scheduler. Current is the running task, or null when the queue is idle.
 */
using System;

namespace Tasks
{
    internal class TaskSchedulerQueue
    {
        #region Constructor

        public TaskSchedulerQueue (TaskScheduler scheduler)
        {
            _scheduler = scheduler;
            _queue = new SynchronizedQueue<Task> (new LinkedQueue<Task> ());
        }

        #endregion

        #region Field

        private readonly TaskScheduler _scheduler;
        private readonly SynchronizedQueue<Task> _queue;
        private Task _currentTask;

        #endregion

        #region Properties

        public Task Current
        {
            get
            {
                return _currentTask;
            }
        }

        #endregion

        #region Virtual

        public virtual void Enqueue (Task task)
        {
            //Atomic insertion on the scheduler thread
            if (_queue.Contains (task) == false)
            {
                // The running task has already been dequeued, so the Contains check does not see
                // it; enqueuing it again queues a second run.
                _queue.Enqueue (task);
                if (_currentTask == null)
                {
                    ExecuteNext ();
                }
            }
            
        }

        public virtual bool TryDequeue (Task task)
        {
            if (task == _currentTask)
            {
                // The running task is only asked to abort; the next task starts once it raises
                // Aborted.
                task.Abort ();
                return true;
            }
            // Waiting tasks are removed without being aborted. The result is false when the task
            // is neither running nor waiting.
            return _queue.Remove (task);
        }

        public virtual void Clear ()
        {
            // Only waiting tasks are dropped. The running task keeps its handlers, and when it
            // ends, ExecuteNext finds the queue empty.
            _queue.Clear ();
        }

        #endregion

        #region Private

        private void ReleaseTask ()
        {
            if (_currentTask != null)
            {
                _currentTask.Aborted -= _currentTask_Aborted;
                _currentTask.Complete -= _currentTask_Complete;
                _currentTask = null;
            }
            
        }

        private void ExecuteNext ()
        {
            // Detaches the finished task's handlers first, so only the task that is current is
            // subscribed to this queue.
            this.ReleaseTask ();
            // With an empty queue, _currentTask stays null, which lets the next Enqueue start its
            // task immediately.
            if (_queue.Count != 0)
            {
                _currentTask = _queue.Dequeue ();

                _currentTask.Complete += _currentTask_Complete;
                _currentTask.Aborted += _currentTask_Aborted;
                _scheduler.RunTask (_currentTask);
            }
        }

        private void _currentTask_Aborted (ITask task)
        {
            ExecuteNext ();
        }

        private void _currentTask_Complete (ITask task)
        {
            ExecuteNext ();
        }

        #endregion
    }
}
