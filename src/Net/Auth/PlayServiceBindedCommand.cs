/*
 * Routes a bind result to the manager for its platform. NONE, ANDROID and IOS go to
 * PlayServiceManager, FACEBOOK goes to FacebookServiceManager, and any other platform id has no
 * effect.
 */
using Net;
using Net.Summary;
using Injection;
using Integration;
using Assets.Scripts.Types;

namespace Net.Auth
{
	public class PlayServiceBindedCommand : INetCommand, INetCommand<PlayServiceBindedSummary>
	{
		[Inject]
		private PlayServiceManager _playServiceManager;

		[Inject]
		private FacebookServiceManager _facebookManager;

		public void Execute(PlayServiceBindedSummary data)
		{
			if(data.platformId == PlatformId.NONE || data.platformId == PlatformId.ANDROID || data.platformId == PlatformId.IOS)
			{
				_playServiceManager.ParseBind(data);
			}
			else if(data.platformId == PlatformId.FACEBOOK)
			{
				_facebookManager.ParseBind(data);
			}
		}
	}
}
