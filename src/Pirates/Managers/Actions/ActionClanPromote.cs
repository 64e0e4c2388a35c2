/*
 * Promotes a clan member by one rank once the player confirms. It refuses with an error when the
 * target's status is not strictly below the player's own. The confirmation text names the next
 * rank up, and the server request is sent only after that confirmation succeeds.
 */
using Injection;
using Net;
using Pirates.Managers;
using Pirates.UI;
using Types;

namespace Pirates.Managers.Actions
{
	/// <summary>
	///     Повысить в должности
	/// </summary>
	public class ActionClanPromote : ActionBase
	{
		private int _userId;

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

		public ActionClanPromote(int userId)
		{
			_userId = userId;
		}

		public override bool Do()
		{
			int currentUserStatus = _playerInfo.ClanStatus;
			int targetUserStatus = _clanManager.GetClan(_playerInfo.ClanId).GetMember(_userId).status;

			if(targetUserStatus >= currentUserStatus)
			{
				_notification.NotifyError("err_clan_promote");
				Complete(false);
				return true;
			}

			string desc = _localization.Get("clan_promote_confirm") + " " + _localization.Get(ClanMemberStatus.GetStatusText(targetUserStatus + 1)) + "?";
			// Reaching status 4 adds a second localized line; for example, a target at 3 sees the
			// status text for 4 plus that extra line.
			if(targetUserStatus + 1 == 4)
			{
				desc += "\n" + _localization.Get("clan_promote_confirm_2");
			}

			AddAction(new ActionConfirm("clan_promote_confirm_up", desc));

			return true;
		}

		protected override void SuccessCompleteHandler()
		{
			_serverRequest.clanPromoteUser(_userId);
		}
	}
}
