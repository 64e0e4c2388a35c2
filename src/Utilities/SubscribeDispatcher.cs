/*
 * Keeps, for each subject, a set of listeners keyed by context object. Subscribe returns the
 * single listener for a context and subject pair, creating it on first request, and callers attach
 * handlers to its CHANGE event. Dispatch raises CHANGE on every listener of a subject. Unsubscribe
 * disposes and removes all of one context's listeners across subjects, and Dispose tears
 * everything down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
    public class SubscribeDispatcher<T> : IDisposable
    {
        private readonly Dictionary<T, Dictionary<object, SubscribeListener>> _subscribes
            = new Dictionary<T, Dictionary<object, SubscribeListener>>();

        /// <summary>
        /// Repeated calls with the same context and subject return the same listener, so handlers
        /// added through either result build up on it. Subjects are dictionary keys, so a null
        /// subject makes the dictionary throw.
        /// </summary>
        public ISubscribeListener Subscribe(object context, T subject)
        {
            Dictionary<object, SubscribeListener> subsDictionary;
            if (!_subscribes.TryGetValue(subject, out subsDictionary))
            {
                _subscribes[subject] = subsDictionary = new Dictionary<object, SubscribeListener>();
            }

            SubscribeListener subscribeListener;
            if (!subsDictionary.TryGetValue(context, out subscribeListener))
            {
                subsDictionary[context] = subscribeListener = new SubscribeListener(context);
            }

            return subscribeListener;
        }

        public void Unsubscribe(object context)
        {
            // The query is lazy; ToArray fixes the matching dictionaries before any entry is
            // removed. A subject whose set becomes empty stays in _subscribes.
            var dictionaries = from s in _subscribes.Values where s.ContainsKey(context) select s;
            if (dictionaries.Any())
            {
                var subscribes = dictionaries.ToArray();
                foreach (var subscribe in subscribes)
                {
                    SubscribeListener subscribeListener;
                    if (subscribe.TryGetValue(context, out subscribeListener))
                    {
                        subscribeListener.Dispose();
                        subscribe.Remove(context);
                    }
                }
            }
        }

        public void Dispatch(T subject)
        {
            Dictionary<object, SubscribeListener> subscribers;
            if (_subscribes.TryGetValue(subject, out subscribers))
            {
                // Handlers must not subscribe a new context or unsubscribe one on the subject
                // being dispatched. That would change the dictionary inside this foreach, and the
                // enumerator would throw InvalidOperationException.
                foreach (var subscriber in subscribers.Values)
                {
                    subscriber.Dispatch();
                }
            }
        }

        public void Dispose()
        {
            // Disposes every listener before clearing the maps, as Unsubscribe does for a single
            // context.
            foreach (var subscriber in _subscribes.Values)
            {
                foreach (var item in subscriber.Values)
                {
                    item.Dispose();
                }
                subscriber.Clear();
            }
            _subscribes.Clear();
        }

        /// <summary>
        /// Handed out as ISubscribeListener. Adding or removing a CHANGE handler is forwarded to a
        /// private OneListener, and Dispatch calls its Invoke.
        /// </summary>
        private class SubscribeListener : IDisposable, ISubscribeListener
        {
            private object _context;
            private readonly OneListener _changeListener = new OneListener();

            public SubscribeListener(object context)
            {
                _context = context;
            }

            public event Action CHANGE
            {
                add { _changeListener.Add(value); }
                remove { _changeListener.Remove(value); }
            }

            public void Dispatch()
            {
                _changeListener.Invoke();
            }

            public void Dispose()
            {
                _changeListener.RemoveAll();
                _context = null;
            }
        }
    }
}
