using System;
using Events;

namespace Commands
{
    /// <summary>
    /// Binds command types to event keys of an event dispatcher.
    /// </summary>
    public interface IEventCommandMap
    {
        ICommandMapper Map(string key, Type eventType);
        ICommandMapper Map<T>(string key) where T : Event;
        ICommandMapperRemove Unmap(string key, Type eventType = null);
        ICommandMapperRemove Unmap<T>(string key) where T : Event;
    }
}
