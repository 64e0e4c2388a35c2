/*
 * Handles a failed revenge-fight start. The command logs the event on the Net channel and reads
 * the raw "error" value from a dictionary payload. TextsUtilites.GetErrorTime then builds the
 * display text with the localization manager, and a notification appears only when that text is
 * non-empty.
 */
using System.Collections;
using System.Collections.Generic;
using Net;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ErrorStartRevengeFightNameCommand : INetCommand, INetCommand<object>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		public ErrorStartRevengeFightNameCommand()
		{
		}

		public void Execute(object data)
		{
			MVC.Log.Info(Pirates.Channel.Net, "ErrorStartRevengeFightNameCommand");

			string errorMessage = GetErrorMessage(data);

			// The raw value is passed unchanged, and it is null for a payload that is not a
			// dictionary.
			string errorText = Utilities.TextsUtilites.GetErrorTime(errorMessage, _localizationManager);

			if (!string.IsNullOrEmpty(errorText))
			{
				_notification.NotifyError(errorText);
			}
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
