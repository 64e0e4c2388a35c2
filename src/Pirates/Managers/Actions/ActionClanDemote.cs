/*
 * Demotes a clan member by one rank after the player confirms. Do compares the target's status
 * with the player's own. It refuses with an error notification when the target is not strictly
 * lower or is already a plain member. Otherwise it queues a confirmation that names the rank
 * below, and the server request is sent only once that confirmation succeeds.
 */
using Injection;
using Net;
using Pirates.Managers;
using Pirates.UI;
using Types;

namespace Pirates.Managers.Actions
{
	public class ActionClanDemote : ActionBase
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

		public ActionClanDemote(int userId)
		{
			_userId = userId;
		}

		public override bool Do()
		{
			int currentUserStatus = _playerInfo.ClanStatus;
			int targetUserStatus = _clanManager.GetClan(_playerInfo.ClanId).GetMember(_userId).status;

			if(targetUserStatus >= currentUserStatus)
			{
				_notification.NotifyError("err_clan_demote");
				Complete(false);
				return true;
			}

			if(targetUserStatus == ClanMemberStatus.MEMBER)
			{
				_notification.NotifyError("err_clan_promote_min");
				Complete(false);
				return true;
			}

			// For example, a target at status 2 is asked about the status text for 1.
			string desc = _localization.Get("clan_demote_confirm") + " " + _localization.Get(ClanMemberStatus.GetStatusText(targetUserStatus - 1)) + "?";
			AddAction(new ActionConfirm("clan_demote_confirm_up", desc));

			return true;
		}

		protected override void SuccessCompleteHandler()
		{
			_serverRequest.clanDemoteUser(_userId);
		}
	}
}
