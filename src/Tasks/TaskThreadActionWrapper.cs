/*
 * Turns an action into a one-step enumerator. The first MoveNext calls the action, passing the
 * task when built with the Action<Task> constructor, and then returns false, so the tick pool
 * completes the task on that same step. Current stays null, so no instruction ever holds the task.
 */
using System;
using System.Collections;

namespace Tasks
{
    internal class TaskThreadActionWrapper : IEnumerator
    {
        public TaskThreadActionWrapper (Action<Task> action, Task task)
        {
            _actionTask = action;
            _task = task;
        }

        public TaskThreadActionWrapper (Action action)
        {
            _action = action;
        }
        #region IEnumerator implementation

        public bool MoveNext ()
        {
            if (_actionTask != null)
            {
                _actionTask (_task);
            }
            else if (_action != null)
            {
                _action ();
            }
            return false;
        }

        public void Reset ()
        {
        }

        public object Current
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Private

        private readonly Action<Task> _actionTask;
        private readonly Task _task;
        private readonly Action _action;

        #endregion
    }
}
