/*
 * Sends the device's push-notification token to the server. Register returns at once when there is
 * no network connection. The registration callback forwards a non-empty token only while
 * connected, and logs any non-null error, including an empty one.
 */
using Injection;

using Managers;

using UnityEngine;

using MVC;
using MVC.Logger;

using Pirates;
using Pirates.Managers;

using Net;


namespace Integration
{
	public class ServerPushNotificationManager : Manager
	{
		[Inject]
		private NetConnection _netConnection;
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private ILogger _logger;
		
		protected override void Initialize()
		{
			base.Initialize();
		}
		
		
		public void Register()
		{
			if(!_netConnection.Connected)
				return;
		}
		
		#region Event Handlers


		private void DidFinishRegisterForRemoteNotificationHandler(string deviceToken, string error)
		{
			// A token received while offline is dropped, not kept for later.
			if(_netConnection.Connected && !string.IsNullOrEmpty(deviceToken))
			{

				Log.Info(Channel.Log, "[ServerPushNotificationManager] Notification token = " + deviceToken);
				_serverRequest.notificationId(deviceToken);
			}
			
			if(error!=null)
			{

				Log.Info(Channel.Error, "[ServerPushNotificationManager] Error= " + error);
			}

		}
		#endregion      
	}
}
