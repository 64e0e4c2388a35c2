/*
 * Declares ClanInvitationAlreadySentSummary with an int time. The command shows an error built by
 * string.Format, using the localized ClanInviteTimeError text as the format and the time formatted
 * by TimeFormat.BuildFormat as argument {0}.
 */
using Net;
using Pirates.Managers;
using Pirates.UI;
using Pirates.Utilities;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanInvitationAlreadySentSummary
	{
		public int time;
	}

	public class ClanInvitationAlreadySentCommand : INetCommand, INetCommand<ClanInvitationAlreadySentSummary>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		TimeFormat _timeFormat;

		[Injection.Inject]
		LocalizationManager _localization;

		public ClanInvitationAlreadySentCommand()
		{
		}

		public void Execute(ClanInvitationAlreadySentSummary data)
		{
			// ClanRequestAlreadySentCommand appends its time after a space. Here, the localized
			// text decides where the time appears.
			string message = string.Format(_localization.Get(UIText.ClanInviteTimeError), _timeFormat.BuildFormat(data.time, false, true, true, true, true));

			_notification.NotifyError(message);
		}
	}
}
