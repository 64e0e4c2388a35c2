/*
 * Registers one shared command map in a context's injector under both its concrete type and its
 * interface, so either one can be injected.
 */
#region using

	using Commands;

#endregion

namespace Context
{
	public class EventCommandExtension : IExtension
	{
		private EventCommandMap _commands;

		public EventCommandExtension (EventCommandMap commands)
		{
			_commands = commands;
		}

		public void Extend (IContext context)
		{
			context.Injector.Map<EventCommandMap>().ToValue(_commands);
			context.Injector.Map<IEventCommandMap>().ToValue(_commands);
		}
	}
}
