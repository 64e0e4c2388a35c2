using System;
using System.Collections.Generic;
using Injection;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// One step of the action pipeline. Do runs it: true means its own part is done, false that it
    /// calls Complete later. On success the child actions added with AddAction run one after
    /// another; the first that fails ends this action as failed and the children after it
    /// complete as failed without running. COMPLETE then gives the result. A plain ActionBase
    /// holding children is a queue.
    /// </summary>
    public class ActionBase : IDisposable
    {
        [Inject]
        protected global::Managers.ActionManager _actionManager;

        private readonly List<ActionBase> _actions = new List<ActionBase>();
        private int _next;
        private bool _childrenRunning;

        public event Action<bool> COMPLETE;

        public bool IsStarted { get; private set; }

        public bool IsCompleted { get; private set; }

        public bool Result { get; private set; }

        public virtual bool Do()
        {
            return true;
        }

        /// <summary>
        /// Success first runs the children that are left; failure ends the action at once. Only
        /// the first completion counts.
        /// </summary>
        public void Complete(bool result = true)
        {
            if (IsCompleted)
            {
                return;
            }

            if (result)
            {
                if (_childrenRunning)
                {
                    return;
                }

                if (_next < _actions.Count)
                {
                    _childrenRunning = true;
                    RunNext();
                    return;
                }
            }

            Finish(result);
        }

        public void AddActions(ActionBase[] actions)
        {
            foreach (var action in actions)
            {
                AddAction(action);
            }
        }

        protected void AddAction(ActionBase action)
        {
            _actions.Add(action);
        }

        /// <summary>
        /// Hands the action to the manager as a queue of its own, apart from this action.
        /// </summary>
        protected void AddNewQueue(ActionBase action)
        {
            _actionManager.AddAction(action);
        }

        protected virtual void SuccessCompleteHandler()
        {
        }

        protected virtual void CancelCompleteHandler()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Called by the manager once the action is injected.
        /// </summary>
        internal void Start()
        {
            IsStarted = true;
            if (Do())
            {
                Complete(true);
            }
        }

        private void RunNext()
        {
            if (IsCompleted)
            {
                return;
            }

            if (_next >= _actions.Count)
            {
                _childrenRunning = false;
                Finish(true);
                return;
            }

            var action = _actions[_next++];
            if (action.IsCompleted)
            {
                // Completed from outside before its turn: it does not run.
                ChildCompleted(action, action.Result);
                return;
            }

            action.COMPLETE += result => ChildCompleted(action, result);
            _actionManager.Run(action);
        }

        private void ChildCompleted(ActionBase action, bool result)
        {
            if (action.IsStarted)
            {
                action.Dispose();
            }

            if (IsCompleted)
            {
                return;
            }

            if (result)
            {
                RunNext();
            }
            else
            {
                _childrenRunning = false;
                Finish(false);
                CancelRest();
            }
        }

        /// <summary>
        /// The children that had not run yet complete as failed, without running.
        /// </summary>
        private void CancelRest()
        {
            while (_next < _actions.Count)
            {
                _actions[_next++].Complete(false);
            }
        }

        private void Finish(bool result)
        {
            IsCompleted = true;
            Result = result;

            if (result)
            {
                SuccessCompleteHandler();
            }
            else
            {
                CancelCompleteHandler();
            }

            var handler = COMPLETE;
            if (handler != null)
            {
                handler(result);
            }
        }
    }
}
