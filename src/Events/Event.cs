using System;
using System.Collections.Generic;

namespace Events
{
    /// <summary>
    /// What an EventDispatcher hands its listeners. Events are reused through a pool per event
    /// class: FromPool takes a disposed one (or makes one) and ToPool gives it back.
    /// </summary>
    public class Event : IDisposable
    {
        private static readonly Dictionary<Type, Stack<Event>> Pool = new Dictionary<Type, Stack<Event>>();

        public Event(string type, object data = null)
        {
            Type = type;
            Data = data;
        }

        public string Type { get; private set; }
        public object Data { get; private set; }
        public object Sender { get; set; }
        public bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            IsDisposed = true;
            Sender = null;
            Data = null;
        }

        /// <summary>
        /// Takes the extra arguments of the dispatch; a subclass reads what it carries from them.
        /// </summary>
        protected virtual Event InitializeEvent(params object[] args)
        {
            return this;
        }

        public static T FromPool<T>(string type, object data, object[] args) where T : Event
        {
            Event result = null;
            lock (Pool)
            {
                Stack<Event> stack;
                if (Pool.TryGetValue(typeof(T), out stack) && stack.Count != 0) result = stack.Pop();
            }
            if (result == null)
            {
                result = (Event)Activator.CreateInstance(typeof(T), type, data);
            }
            result.Type = type;
            result.Data = data;
            result.Sender = null;
            result.IsDisposed = false;
            return (T)result.InitializeEvent(args ?? new object[0]);
        }

        /// <summary>
        /// Only a disposed event goes back to the pool.
        /// </summary>
        public static void ToPool<T>(T eventObject) where T : Event
        {
            if (eventObject == null || !eventObject.IsDisposed) return;
            lock (Pool)
            {
                Stack<Event> stack;
                if (!Pool.TryGetValue(eventObject.GetType(), out stack)) Pool.Add(eventObject.GetType(), stack = new Stack<Event>());
                if (!stack.Contains(eventObject)) stack.Push(eventObject);
            }
        }
    }
}
