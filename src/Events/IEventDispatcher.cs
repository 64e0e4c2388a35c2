/*
 * Listeners are keyed by an event type string. DispatchEvent takes either a ready event or the
 * type, data and extra arguments an event is made from.
 */
using System;

namespace Events
{
    public interface IEventDispatcher<T> where T : Event
    {
        void AddEventListener(string type, Action<T> listener);
        void RemoveEventListener(string type, Action<T> listener);
        void RemoveEventListeners(string type);
        void RemoveEventListeners();
        void DispatchEvent(T eventObject);
        void DispatchEvent(string type, object data, object[] args);
        bool HasEventListener(string type);
    }

    /// <summary>
    /// This is the non-generic form, for listeners of plain Event objects.
    /// </summary>
    public interface IEventDispatcher : IEventDispatcher<Event>
    {
    }
}
