/*
 * Maps one event dispatcher into the context injector under both its interface and its concrete
 * class, so every injection point receives the same instance.
 */
#region using

	using Events;

#endregion

namespace Context
{
	public class EventDispatcherExtension : IExtension
	{
		private EventDispatcher _eventDispatcher;

		public EventDispatcherExtension (EventDispatcher eventDispatcher)
		{
			_eventDispatcher = eventDispatcher;
		}

		public void Extend (IContext context)
		{
			context.Injector.Map<IEventDispatcher>().ToValue(_eventDispatcher);
			context.Injector.Map<EventDispatcher>().ToValue(_eventDispatcher);
		}
	}
}
