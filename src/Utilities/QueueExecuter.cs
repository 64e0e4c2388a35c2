/*
 * Holds actions in first-in, first-out order. Execute runs one action as a coroutine step,
 * ExecuteNow runs all of them at once, and Clear drops those still waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Utilities
{
    public class QueueExecuter
    {
        private readonly Queue<Action> _queue = new Queue<Action>();

        public void Enqueue(Action action)
        {
            _queue.Enqueue(action);
        }

        /// <summary>
        /// Runs only the front action and then yields one frame, so callers start it again for each
        /// queued action. It ends at once on an empty queue.
        /// </summary>
        public IEnumerator Execute()
        {
            if (_queue.Count == 0)
            {
                yield break;
            }

            var action = _queue.Dequeue();
            action();
            yield return null;
        }

        public void ExecuteNow()
        {
            // Actions queued by a running action also run here, because Count is checked on every
            // pass.
            while (_queue.Count != 0)
            {
                var action = _queue.Dequeue();
                action();
            }
        }

        public void Clear()
        {
            _queue.Clear();
        }
    }
}
