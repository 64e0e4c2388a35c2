/*
 * Binds one event key on a dispatcher to a list of command types and runs them, in the order they
 * were added, whenever that event fires. The constructor subscribes to the key immediately. Each
 * dispatch takes a pooled command per type, exposes the event object through the context injector
 * while the command is injected and executed, then disposes the command and returns it to the
 * pool. Types added as one-time are removed through the owning map after their first run, and
 * Dispose unsubscribes and nulls every field, after which Add, Has and Remove would hit null
 * fields.
 */
#region using

	using System;
	using System.Collections.Generic;

#endregion

namespace Commands
{
	public class CommandMapper : IDisposable, ICommandMapper, ICommandMapperRemove
	{
		#region Fields

			private string _key;
			private Type _type;
			private List<Type> _collection;
			private Events.IEventDispatcher _eventDispatcher;
			private Context.IContext _context;
			private Dictionary<Type, bool> _oneTimeByType;
			private IEventCommandMap _eventCommandMap;

		#endregion

		#region Construct

			public CommandMapper(EventCommandMap eventCommandMap, Context.IContext context, string key, Type eventType, Events.IEventDispatcher eventDispatcher)
			{
				_eventCommandMap = eventCommandMap;
				_context = context;
				_key = key;
				_type = eventType;
				_eventDispatcher = eventDispatcher;
				_collection = new List<Type>();
				_oneTimeByType = new Dictionary<Type, bool>();

				_eventDispatcher.AddEventListener(key, EventDispatcherHandler);
			}

			#region Event dispatch

				private void EventDispatcherHandler(Events.Event eventObject)
				{
					ICommand command;
					// Iterates over a copy, so one-time commands removing themselves during the
					// loop do not alter the list being enumerated.
					foreach (var commandType in _collection.ToArray())
					{
						command = CommandFactory.FromPool(commandType);
						if (command != null)
						{
							// The event object is mapped under the event type only for this one
							// command and unmapped afterwards, so each command is injected with
							// the event currently being dispatched.
							_context.Injector.Map(_type).ToValue(eventObject);
							_context.Injector.Inject(command);
							command.Execute();
							_context.Injector.Unmap(_type);
							if (command is IDisposable)
							{
								((IDisposable)command).Dispose();
							}
							CommandFactory.ToPool(command);
							if (_oneTimeByType.ContainsKey(commandType))
							{
								// The map looks mappers up by key, so Unmap with this key returns
								// this same mapper, and Remove clears the type from both the list
								// and the one-time set.
								_eventCommandMap.Unmap(_key, _type).Remove(commandType);
							}
						}
					}
				}

			#endregion

			#region Disposable

				public void Dispose()
				{
					if (_eventDispatcher != null)
					{
						_eventDispatcher.RemoveEventListener(_key, EventDispatcherHandler);
						_eventDispatcher = null;
					}
					_key = null;
					_type = null;
					_context = null;
					_oneTimeByType = null;
					_eventCommandMap = null;
					_collection = null;
				}

			#endregion

		#endregion

		#region Methods

			public void Add(Type commandType, bool oneTime = false)
			{
				// A type that is already present is ignored, so a second Add with oneTime true
				// does not mark an existing entry as one-time.
				if (_collection.Contains(commandType)) return;
				_collection.Add(commandType);

				if (oneTime)
				{
					_oneTimeByType[commandType] = true;
				}
			}

			public void Add<T> (bool oneTime = false) where T : ICommand
			{
				this.Add(typeof(T), oneTime);
			}

			public bool Has<T>() where T : ICommand
			{
				return this.Has(typeof(T));
			}

			public bool Has(Type type = null)
			{
				// With no type given, reports whether any command is mapped at all.
				if (type == null) return _collection.Count > 0;
				foreach (var itemType in _collection)
				{
					if (itemType == type) return true;
				}
				return false;
			}

			public void Remove<T> () where T : ICommand
			{
				this.Remove(typeof(T));
			}

			public void Remove(Type commandType)
			{
				_collection.Remove(commandType);
				_oneTimeByType.Remove(commandType);
			}

		#endregion
	}
}
