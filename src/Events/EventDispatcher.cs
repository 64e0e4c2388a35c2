/*
 * Closes the generic dispatcher over the base Event type and implements IEventDispatcher<Event>
 * explicitly, with each member forwarding to the inherited public method of the same name, so
 * calls made through the interface behave exactly like calls made on the class.
 */
#region using

	using System;

#endregion

namespace Events
{
	public class EventDispatcher : EventDispatcher<Event>, IEventDispatcher<Event>, IEventDispatcher
	{
		void IEventDispatcher<Event>.AddEventListener(string type, Action<Event> listener)
		{
			this.AddEventListener(type, listener);
		}

		void IEventDispatcher<Event>.RemoveEventListener (string type, Action<Event> listener)
		{
			this.RemoveEventListener(type, listener);
		}

		void IEventDispatcher<Event>.RemoveEventListeners (string type)
		{
			this.RemoveEventListeners(type);
		}

		void IEventDispatcher<Event>.RemoveEventListeners ()
		{
			this.RemoveEventListeners();
		}

		void IEventDispatcher<Event>.DispatchEvent (Event eventObject)
		{
			this.DispatchEvent (eventObject);
		}

		void IEventDispatcher<Event>.DispatchEvent (string type, object data, object[] args)
		{
			this.DispatchEvent (type, data, args);
		}

		bool IEventDispatcher<Event>.HasEventListener (string type)
		{
			return this.HasEventListener (type);
		}
	}
}
