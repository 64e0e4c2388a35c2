/*
 * Handles the server's auth state message by first recording the minimum client version. If the
 * running client fails that version check, it flags the reconnection manager and queues an
 * update-app action instead of applying the auth state. If the version passes, the flag is
 * cleared, any open update confirmation popup is closed, and the numeric state is cast to
 * UserAuthState and passed to ServerAuthManager.
 */
using Net;
using Net.Summary;
using Injection;
using Pirates.Managers;
using Pirates;
using UnityEngine;
using Pirates.Utilities;
using Pirates.Actions;
using Managers;

namespace Net.User
{
	public class UserAuthStateCommand : INetCommand, INetCommand<UserAuthStateSummary>
	{
		[Inject]
		private ServerAuthManager authManager;

		[Inject]
		private PreloaderTrackerManager _preloaderTrackerManager;
		
		[Inject]
		private PlayerProfile _playerProfile;

		[Inject]
		public ServerRequestManager _serverRequestManager;

		[Inject]
		private IWindowsManager _windowsManager;

		[Inject]
		private ActionManager _actionManager;

		[Inject]
		private ApplicationReconnectionManager _reconnectionManager;

		public void Execute (UserAuthStateSummary data)
		{
			DebugTime.Stop("UserAuth");
			_playerProfile.MinVersion = data.minVersion;
			if (!ClientVersionUtilites.CheckVersion(data.minVersion))
			{
				_reconnectionManager.OldAppVersion = true;
				_actionManager.AddAction(new ActionRequirementUpdateApp());
			}
			else
			{
				_reconnectionManager.OldAppVersion = false;
				if (_windowsManager.CurrentPopup == WindowId.CONFIRM_UPDATE_APP)
				{
					_windowsManager.Close(WindowId.CONFIRM_UPDATE_APP);
				}
				// The integer is cast without a range check, so a number with no named
				// UserAuthState member passes through as an unnamed value.
				UserAuthState authState = (UserAuthState)data.state;
				authManager.SetAuthState(authState);
			}
		}
	}
}
