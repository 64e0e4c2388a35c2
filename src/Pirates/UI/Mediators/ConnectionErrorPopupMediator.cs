/*
 * Runs the connection-lost popup. If the network is already connected when the popup shows, it
 * closes itself; otherwise it waits for the CONNECTED event and then reloads the application. The
 * reconnect button only asks the connection to reconnect; the reload happens once that connection
 * reports success. The CONNECTED handler is added in ShowStart and removed in HideStart, so it is
 * attached only while the popup is shown.
 */
using Injection;
using Managers;
using Net;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	using Managers;
	using Views;
	using Map;
	using Locations;

	public sealed class ConnectionErrorPopupMediator : LocalizedWindowMediator<ConnectionErrorPopupView>
	{
		[Inject] private NetConnection _netConnection;

		[Inject] private PreloaderTrackerManager _preloaderTrackerManager;
		[Inject] private LocationModel _locationModel;
		[Inject] private MapManager _mapManager;
		[Inject] private ApplicationReconnectionManager _applicationReconnectionManager;

		public override void Mediate(object value)
		{
			base.Mediate(value);

			Target.BTN_RECONNECTION_CLICK += OnBtnReconnectionClicked;
		}

		public override void UnMediate()
		{
			base.UnMediate();

			Target.BTN_RECONNECTION_CLICK -= OnBtnReconnectionClicked;
		}

		public override void ShowStart()
		{
			base.ShowStart();

			if (_netConnection.Connected)
			{
				Close(false);
				return;
			}

			_netConnection.CONNECTED += NetConnectionOnConnected;
		}

		public override void HideStart()
		{
			base.HideStart();

			_netConnection.CONNECTED -= NetConnectionOnConnected;
		}

		private void NetConnectionOnConnected()
		{
			_applicationReconnectionManager.ReloadApplication();
		}

		private void OnBtnReconnectionClicked()
		{
			Debug.Log("[ConnectionErrorPopupMediator][OnBtnReconnectionClicked] reconnect");
			_netConnection.Reconnect();
		}
	}
}
