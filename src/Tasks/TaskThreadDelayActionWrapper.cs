/*
 * Holds the enumerators that wrap delayed actions and functions. The delay wrapper works in two
 * steps: the first MoveNext exposes its TaskWait through Current so the tick pool waits on it, and
 * the next call runs the action and ends. TaskThreadFuncWrapper calls its function on the first
 * MoveNext and stores the return value in the task's Result.
 */
using System;
using System.Collections;

namespace Tasks
{
    internal class TaskThreadDelayActionWrapper : IEnumerator
    {
        #region Constructor

        public TaskThreadDelayActionWrapper (Action<Task> action, Task task, int delayMilliseconds)
        {
            _actionTask = action;
            _task = task;
            // The deadline is fixed when the wrapper is created, so the delay counts from
            // construction, not from the first step.
            _wait = new TaskWait (delayMilliseconds);
        }

        public TaskThreadDelayActionWrapper (Action action, int delayMilliseconds)
        {
            _action = action;
            _wait = new TaskWait (delayMilliseconds);
        }

        #endregion

        #region Fields

        private readonly Action<Task> _actionTask;
        private readonly Task _task;
        private readonly Action _action;
        private readonly TaskWait _wait;

        // 0 - wait
        // 1 - execute action
        // 2 - end
        private byte _state;

        #endregion

        #region IEnumerator implementation

        public bool MoveNext ()
        {
            // Trace: _state goes from 0 to 1 and the call returns true, with Current giving the
            // TaskWait. Once the pool finds the wait over, _state goes from 1 to 2 and the action
            // runs.
            if (++ _state == 1)
                return true;

            if (_actionTask != null)
            {
                _actionTask (_task);
                return false;
            }
            if (_action != null)
            {
                _action ();
                return false;
            }

            // With no action at all, the second step ends the enumerator without doing anything.
            return false;

        }

        public void Reset ()
        {
            // Rewinds the step counter only; the TaskWait deadline, which is readonly, does not
            // move.
            _state = 0;
        }

        public object Current
        {
            get
            {
                // Current exposes the TaskWait only during the waiting step and is null otherwise.
                if (_state == 1)
                    return _wait;
                
                return null;
            }
        }

        #endregion
    }

    internal class TaskThreadFuncWrapper<T> : IEnumerator
    {
        #region Constructor

        public TaskThreadFuncWrapper (Func<Task<T>, T> func, Task<T> task)
        {
            _funcTask = func;
            _task = task;
        }
        
        public TaskThreadFuncWrapper (Func<T> func, Task<T> task)
        {
            _func = func;
            _task = task;
        }

        #endregion

        #region Fields

        private readonly Func<Task<T>, T> _funcTask;
        private readonly Task<T> _task;
        private readonly Func<T> _func;

        #endregion

        #region IEnumerator implementation

        public bool MoveNext ()
        {
            if (_funcTask != null)
            {
                // The result is stored before MoveNext returns false, so it is already set when
                // the tick pool marks the task completed.
                _task.Result = _funcTask (_task);
            }
            else if (_func != null)
            {
                _task.Result = _func ();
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
    }
}
