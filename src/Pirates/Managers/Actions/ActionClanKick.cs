/*
 * Removes a member from the player's clan after confirmation. The player may only kick someone
 * whose clan status is strictly below their own; otherwise an error is shown and the action
 * completes with failure. The kick request goes to the server only when the queued confirmation
 * succeeds.
 */
using Injection;
using Net;
using Pirates.Managers;
using Pirates.UI;
using Types;

namespace Pirates.Managers.Actions
{
	public class ActionClanKick : ActionBase
	{
		[Inject]
		private PlayerInfo _playerInfo;
		[Inject]
		private ClanManager _clanManager;
		[Inject]
		private INotificationManager _notification;
		[Inject]
		private LocalizationManager _localization;
		[Inject]
		private ServerRequest _serverRequest;

		private int _userId;

		public ActionClanKick(int userId)
		{
			_userId = userId;
		}

		public override bool Do()
		{
			int currentUserStatus = _playerInfo.ClanStatus;
			int targetUserStatus = _clanManager.GetClan(_playerInfo.ClanId).GetMember(_userId).status;

			if(targetUserStatus >= currentUserStatus)
			{
				_notification.NotifyError("err_clan_exclude");
				Complete(false);
				return true;
			}

			AddAction(new ActionConfirm("clan_exclude_confirm_up", "clan_exclude_confirm"));
			return true;
		}

		protected override void SuccessCompleteHandler()
		{
			_serverRequest.clanKickUser(_userId);
		}
	}
}
