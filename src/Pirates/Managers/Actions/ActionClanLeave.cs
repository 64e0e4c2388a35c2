/*
 * Lets the player leave their clan after confirming, and a confirmation is queued only when the
 * player has a clan. On success the current window closes and the server is told. Local clan info
 * is then replaced with an empty summary and clan rotations are cleared.
 */
using Injection;
using Net;
using Pirates.Managers;
using Pirates.UI;
using UI;
using Utilities;

namespace Pirates.Managers.Actions
{
	public class ActionClanLeave : ActionBase
	{
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private IWindowsManager _windowManager;
		[Inject]
		private ClanManager _clanManager;

		public ActionClanLeave()
		{ }

		public override bool Do()
		{
			if(_playerProfile.PlayerInfo.HasClan)
			{
				AddAction(new ActionConfirm("clan_leave_up", "clan_leave_text"));
			}
			return base.Do();
		}

		protected override void SuccessCompleteHandler()
		{
			_windowManager.Close(_windowManager.CurrentWindow, true);
			_serverRequest.clanLeave();
			_playerProfile.PlayerInfo.SetClanInfo(new UserClanInfoSummary());
			_clanManager.ClearClanRotations();
		}
	}
}
