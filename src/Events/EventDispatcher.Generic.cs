/*
 * Routes events by their string type to a single multicast delegate per type. A listener is never
 * added twice for the same type, and a type's entry is dropped once its last listener is removed.
 * Dispatching by type string builds a pooled event only when some listener exists, then disposes
 * it and returns it to the pool.
 */
#region using

	using System;
	using System.Collections.Generic;
	using System.Linq;

#endregion

namespace Events
{
	public class EventDispatcher<T> where T : Event
	{
		private readonly Dictionary<string, Action<T>> _eventListeners;
		
		public EventDispatcher ()
		{
			_eventListeners = new Dictionary<string, Action<T>>();
		}

		public void AddEventListener(string type, Action<T> listener)
		{
			Action<T> eventListeners;
			if (_eventListeners.TryGetValue(type, out eventListeners))
			{
				// A listener already in the invocation list is skipped, so each listener runs at
				// most once per dispatch.
				if (eventListeners.GetInvocationList().Contains(listener)) return;
				eventListeners += listener;
				_eventListeners[type] = eventListeners;
			}
			else
			{
				_eventListeners.Add(type, listener);
			}
		}

		public void RemoveEventListener (string type, Action<T> listener)
		{
			if (_eventListeners.ContainsKey(type))
			{
				_eventListeners[type] -= listener;
				// Removing the last delegate leaves null, so the key is deleted and
				// HasEventListener then returns false.
				if (_eventListeners[type] == null)
				{
					_eventListeners.Remove(type);
				}
			}
		}

		public void RemoveEventListeners (string type)
		{
			_eventListeners.Remove(type);
		}

		public void RemoveEventListeners()
		{
			_eventListeners.Clear();
		}

		public void DispatchEvent (T eventObject)
		{
			Action<T> eventListeners;
			if (_eventListeners.TryGetValue(eventObject.Type, out eventListeners))
			{
				eventObject.Sender = this;
				eventListeners(eventObject);
				// A listener may dispose the event itself; otherwise it is disposed here after all
				// listeners have returned.
				if (!eventObject.IsDisposed)
				{
					eventObject.Dispose();
				}
			}
		}

		public void DispatchEvent (string type, object data = null, params object[] args)
		{
			if (HasEventListener(type))
			{
				var eventObject = Event.FromPool<T>(type, data, args);
				this.DispatchEvent(eventObject);
				if (!eventObject.IsDisposed)
				{
					eventObject.Dispose();
				}
				Event.ToPool<T>(eventObject);
				return;
			}
		}

		public bool HasEventListener(string type)
		{
			return _eventListeners.ContainsKey(type);
		}
	}
}
