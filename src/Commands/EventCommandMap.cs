/*
 * Keeps one CommandMapper per event key, creating it on first request and returning the same
 * instance for every later Map or Unmap with that key. Unmap is Map cast to the removal interface,
 * so unmapping a key that was never mapped creates and subscribes a new mapper. Dispose disposes
 * every mapper and drops the table.
 */
#region using

	using System;
	using System.Collections.Generic;
	using Context;
	using Events;

#endregion

namespace Commands
{
	public class EventCommandMap : IDisposable, IEventCommandMap
	{
		private Dictionary<object, CommandMapper> _map;
		private IContext _context;
		private IEventDispatcher _eventDispatcher;

		public EventCommandMap(IContext context, IEventDispatcher eventDispatcher)
		{
			_map = new Dictionary<object, CommandMapper>();
			_context = context;
			_eventDispatcher = eventDispatcher;
		}

		#region IMap

			public ICommandMapper Map(string key, Type eventType)
			{
				CommandMapper result;
				// An existing mapper keeps the event type it was created with; a different
				// eventType passed later for the same key is ignored.
				if (!_map.TryGetValue(key, out result))
				{
					result = new CommandMapper(this, _context, key, eventType, _eventDispatcher);
					_map.Add(key, result);
				}
				return result;
			}

			public ICommandMapper Map<T>(string key) where T : Event
			{
				return this.Map (key, typeof (T));
			}

			public ICommandMapperRemove Unmap(string key, Type eventType = null)
			{
				return (ICommandMapperRemove)this.Map(key, eventType);
			}

			public ICommandMapperRemove Unmap<T>(string key) where T : Event
			{
				return (ICommandMapperRemove)this.Map(key, typeof(T));
			}

		#endregion

		#region Disposable

			public void Dispose()
			{
				if (_map != null)
				foreach (var mapper in _map.Values)
				{
					mapper.Dispose();
				}
				_map = null;
				_context = null;
				_eventDispatcher = null;
			}

		#endregion

	}
}
