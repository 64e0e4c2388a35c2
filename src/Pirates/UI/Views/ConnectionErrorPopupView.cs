/*
 * Popup view that exposes one reconnect button as the BTN_RECONNECTION_CLICK event. The button
 * listener is added in OnEnable and all listeners are removed in OnDisable. A click forwards to
 * subscribers through OneListener.SafeInvoke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;

namespace Pirates.UI.Views
{
	public sealed class ConnectionErrorPopupView : LocalizedWindowView
	{
		[SerializeField]
		private ButtonBehaviour _btnReconnection;

		private OneListener _onBtnReconnectionClickListener = new OneListener();

		public event Action BTN_RECONNECTION_CLICK
		{
			add { _onBtnReconnectionClickListener.Add(value); }
			remove { _onBtnReconnectionClickListener.Remove(value); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			_btnReconnection.onClick.AddListener(OnBtnreconnectionHandler);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			
			_btnReconnection.onClick.RemoveAllListeners();
		}

		private void OnBtnreconnectionHandler()
		{
			_onBtnReconnectionClickListener.SafeInvoke();
		}
	}
}
