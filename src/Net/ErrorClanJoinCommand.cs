/*
 * Declares the ClanJoinSummary payload. On a failed join, the command shows the localized error
 * key when one is present, and in every case it then passes the summary to ClanManager.ParseJoin.
 */
using Net;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ClanJoinSummary
	{
		public string error;
	}

	public class ErrorClanJoinCommand : INetCommand, INetCommand<ClanJoinSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		public ErrorClanJoinCommand()
		{
		}

		public void Execute(ClanJoinSummary data)
		{
			if (!string.IsNullOrEmpty(data.error))
			{
				_notification.NotifyError(_localizationManager.Get(data.error));
			}

			_clanManager.ParseJoin(data);
		}
	}
}
