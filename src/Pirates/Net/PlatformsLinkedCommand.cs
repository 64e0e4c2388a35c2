/*
 * Passes the received linked platform list to the injected LinkedPlatformManager for parsing.
 */
using Net;
using Injection;
using Integration;

namespace Pirates.Net
{
	public class PlatformsLinkedCommand : INetCommand, INetCommand<PlatformsLinkedSummary>
	{
		[Inject]
		private LinkedPlatformManager _linkedManager;

		public void Execute (PlatformsLinkedSummary data)
		{
			_linkedManager.Parse(data);
		}
	}
}
