/*
 * Declares ClanRequestAlreadySentSummary with a long time value. The command shows an error made
 * of the localized ClanRequestError text, a space, and that time formatted by
 * TimeFormat.BuildFormat.
 */
using Net;
using Pirates.Managers;
using Pirates.UI;
using Pirates.Utilities;
using UnityEngine;

namespace Pirates.Net
{
	public class ClanRequestAlreadySentSummary
	{
		public long time;
	}

	public class ClanRequestAlreadySentCommand : INetCommand, INetCommand<ClanRequestAlreadySentSummary>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		LocalizationManager _localization;

		[Injection.Inject]
		TimeFormat _timeFormat;

		public ClanRequestAlreadySentCommand()
		{
		}

		public void Execute(ClanRequestAlreadySentSummary data)
		{
			// A null summary shows nothing.
			if (data == null)
			{
				return;
			}

			_notification.NotifyError(_localization.Get(UIText.ClanRequestError) + " " + _timeFormat.BuildFormat(data.time, false, true, true, true, true));
		}
	}
}
