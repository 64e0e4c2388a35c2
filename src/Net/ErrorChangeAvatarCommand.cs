/*
 * Handles a failed avatar change. The player's avatar is restored first. Then the error key stored
 * under "error" in a dictionary payload is localized and shown as an error notification. The
 * restore runs even when no message is found.
 */
using System.Collections;
using System.Collections.Generic;
using Net;
using Pirates;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ErrorChangeAvatarCommand : INetCommand, INetCommand<object>
	{
		[Injection.Inject]
		INotificationManager _notification;

		[Injection.Inject]
		PlayerInfo _playerInfo;

		[Injection.Inject]
		LocalizationManager _localizationManager;

		public ErrorChangeAvatarCommand()
		{
		}

		public void Execute(object data)
		{
			_playerInfo.RestoreUserAvatar();

			string errorMessage = GetErrorMessage(data);

			if (!string.IsNullOrEmpty(errorMessage))
			{
				_notification.NotifyError(_localizationManager.Get(errorMessage));
			}
		}

		/// <summary>
		/// Returns the "error" entry of a string-keyed dictionary payload. Any other payload,
		/// including null, yields null.
		/// </summary>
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
