/*
 * Applies new user auth info through ServerAuthManager.UserAuth, then invalidates LocationModel.
 * Auth is always set before the invalidation runs.
 */
using Pirates.Managers;
using Locations;
using Net.Summary;

namespace Net
{
	public class PolymorphCommand : INetCommand<PolymorphCommandSummary>
	{
		[Injection.Inject]
		private ServerAuthManager _serverAuthManager;
		
		[Injection.Inject]
		private LocationModel _locationModel;

		public void Execute(PolymorphCommandSummary data)
		{
			_serverAuthManager.UserAuth(data.userAuthInfo);

			_locationModel.Invalidate();
		}
	}

	public class PolymorphCommandSummary
	{
		public UserAuthInfoSummary userAuthInfo;
	}
}
