/*
 * Passes each payload form to the injected connection unchanged.
 */
using System.Linq;

namespace Net
{
	public class ServerSendRequest
	{
		[Injection.Inject]
		private NetConnection connection;

		public void Send(byte[] buffer)
		{
			this.connection.Send(buffer);
		}

		public void Send(string json)
		{
			this.connection.Send(json);
		}

		public void Send(object value)
		{
			this.connection.Send(value);
		}

		public void Send(JObject value)
		{
			// The object needs at least one key, because its first key labels the debug timing
			// entry.
			DebugTime.Track("[SEND] " + Enumerable.ElementAt<string>(value.Keys, 0));
			this.connection.Send(value);
		}
	}
}
