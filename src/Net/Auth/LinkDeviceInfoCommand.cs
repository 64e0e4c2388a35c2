/*
 * Stores a received LinkDeviceInfoSummary on the injected LinkDeviceManager; a null summary is
 * ignored and the previous value stays.
 */
using Net;
using Net.Summary;
using Pirates.Managers;
using Injection;

namespace Net.Auth
{
	public class LinkDeviceInfoCommand : INetCommand, INetCommand<LinkDeviceInfoSummary>
	{
		[Inject]
		private LinkDeviceManager _linkDeviceManager;

		public void Execute (LinkDeviceInfoSummary data)
		{
			if(data == null)
			{
				return;
			}
			_linkDeviceManager.LinkDeviceInfo = data;
		}
	}
}
