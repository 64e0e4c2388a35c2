/*
 * Handles a failed scout-fight start. It reads the "error" value from a dictionary payload, builds
 * text with TextsUtilites.GetErrorTime and notifies only when that text is non-empty. It then
 * requests a location reload in every case.
 */
using System.Collections;
using System.Collections.Generic;
using Net;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ErrorStartScoutFightCommand : INetCommand, INetCommand<object>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		public ServerRequestManager _serverRequestManager;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		public ErrorStartScoutFightCommand()
		{
		}

		public void Execute(object data)
		{
			string errorMessage = GetErrorMessage(data);

            string errorText = Utilities.TextsUtilites.GetErrorTime(errorMessage, _localizationManager);

            if (!string.IsNullOrEmpty(errorText))
			{
                _notification.NotifyError(errorText);
			}

            // The reload runs whether or not a notification was shown.
            _serverRequestManager.reloadLocation();
		}

		private string GetErrorMessage(object value)
		{
			IDictionary<string, object> dic = value as IDictionary<string, object>;

			if (dic != null)
			{
				return (string)dic["error"];
			}

			return null;
		}
	}
}
