/*
 * Handler for DeviceLinkedSummary messages that accepts the data and does nothing with it.
 */
using Net;
using Net.Summary;

namespace Net.Auth
{
	public class DeviceLinkedCommand : INetCommand, INetCommand<DeviceLinkedSummary>
	{
		public void Execute (DeviceLinkedSummary data)
		{
		}
	}
}
