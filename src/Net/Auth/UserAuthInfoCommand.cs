/*
 * Passes a received UserAuthInfoSummary unchanged to the injected ServerAuthManager's UserAuth.
 */
using Net;
using Net.Summary;
using Injection;
using Pirates.Managers;

namespace Net.Auth
{
	public class UserAuthInfoCommand : INetCommand, INetCommand<UserAuthInfoSummary>
	{
		[Inject]
		private ServerAuthManager authManager;

		public void Execute (UserAuthInfoSummary data)
		{
			authManager.UserAuth(data);
		}
	}
}
