/*
 * Shows the error from a dictionary payload, then asks ServerRequestManager to reload the
 * location. Unlike the other error handlers here, GetErrorMessage converts the "error" value with
 * Convert.ToString and localizes it itself, so the notification receives the finished text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Net;
using Pirates;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ErrorRebootLocationCommand : INetCommand, INetCommand<object>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		[Injection.Inject]
		public ServerRequestManager _serverRequestManager;

		public ErrorRebootLocationCommand()
		{
		}

		public void Execute(object data)
		{
			string errorMessage = GetErrorMessage(data);
		
			if (!string.IsNullOrEmpty(errorMessage))
			{
				_notification.NotifyError(errorMessage);
			}

            // The reload is requested whether or not a notification was shown.
            _serverRequestManager.reloadLocation();
		}

		private string GetErrorKey(object value)
		{
			IDictionary<string, object> dic = value as IDictionary<string, object>;

			if (dic != null)
			{
				string key = Convert.ToString(dic["error"]);

				return key;
			}

			return null;
		}

		/// <summary>
		/// Only a payload that is not a string-keyed dictionary returns null. Otherwise the entry
		/// is turned into text by Convert.ToString, with null becoming an empty string, and then
		/// handed to LocalizationManager.Get.
		/// </summary>
		private string GetErrorMessage(object value)
		{
			IDictionary<string, object> dic = value as IDictionary<string, object>;

			if (dic != null)
			{
				string message = _localizationManager.Get(Convert.ToString(dic["error"]));

				return message;
			}

			return null;
		}
	}
}
