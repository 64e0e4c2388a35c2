/*
 * Runs tasks one after another as a single task. The front task is started, and when it completes
 * or aborts, its handler removes it from the queue and starts the next one. The enumerator tries
 * to start a task on every step and ends once the queue is empty, so an aborted member does not
 * stop the rest.
 */
using System.Collections.Generic;
using System.Collections;

namespace Tasks
{
    public class TaskQueue : Task
    {
        #region Public

        public TaskQueue (params ITask[] tasks)
        {
            _queue = new LinkedQueue<ITask> ();

            foreach (ITask task in tasks)
            {
                _queue.Enqueue (task);
            }

            _enumerator = GetEnumerator (tasks);
        }

        #endregion

        #region Properties

        public int Count
        {
            get
            {
                return _queue.Count;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _queue.Count == 0;
            }
        }

        #endregion

        #region Private

        private readonly LinkedQueue<ITask> _queue;
        private ITask _currentTask;

        void Task_Aborted (ITask task)
        {
            task.Complete -= Task_Complete;
            task.Aborted -= Task_Aborted;

            _queue.Remove (task);
            _currentTask = null;
            NextTask ();
        }

        void Task_Complete (ITask task)
        {
            task.Complete -= Task_Complete;
            task.Aborted -= Task_Aborted;

            _queue.Remove (task);
            _currentTask = null;
            NextTask ();
        }

        private void NextTask ()
        {
            // The check on _currentTask makes the call that the enumerator repeats on every step
            // do nothing while a task is running.
            if (_currentTask == null && IsEmpty == false)
            {
                // Peek, not Dequeue: the running task stays in the queue, so Count includes it
                // until its handler removes it.
                _currentTask = _queue.Peek ();

                _currentTask.Complete += Task_Complete;
                _currentTask.Aborted += Task_Aborted;

                Scheduler.RunTask (_currentTask as Task);
            }
        }

        private IEnumerator GetEnumerator (IEnumerable<ITask> tasks)
        {
            while (true)
            {
                NextTask ();
                // A queue that is empty at construction ends this task on its first step.
                if (_queue.Count == 0)
                    yield break;
                yield return null;
            }
        }
        #endregion
    }
}
