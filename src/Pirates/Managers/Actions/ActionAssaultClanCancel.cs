/*
 * Asks the player to confirm cancelling a clan assault march and, on confirmation, cancels it
 * through the march manager. While the window is open it listens for assault changes and closes
 * the window once that march leaves the gathering stage. Do subscribes before opening the window
 * and Dispose unsubscribes, so the action has to be disposed to stop listening.
 */
using System;
using Injection;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Map;

namespace Pirates.Managers.Actions
{
	public sealed class ActionAssaultClanCancel : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private MapUserMarchManager _mapUserMarchManager;

		private readonly int _marchId;

	    public ActionAssaultClanCancel(int marchId)
		{
			_marchId = marchId;
		}

		public override void Dispose()
		{
			base.Dispose();
			_mapUserMarchManager.ClanAssaults.MARCH_CHANGED -= OnMarchChanged;
		}

		public override bool Do()
		{
			_mapUserMarchManager.ClanAssaults.MARCH_CHANGED += OnMarchChanged;

			const string title = "warning";
			const string desc = "storm_cancel";

	        _windowsManager.Open(WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData(
				_localizationManager.Get(title),
				_localizationManager.Get(desc),
				SuccessHandler, CloseHandler, false));

			// Returning false leaves the action open; it ends only when a window callback calls
			// Complete.
			return false;
		}

		private void OnMarchChanged(AssaultClanData data)
		{
			if(!data.Id.Equals(_marchId))
			{
				return;
			}
			if(data.Status != AssaultStatus.GatheringForces)
			{
				_windowsManager.Close(WindowId.CONFIRMATION_WINDOW, false);
			}
		}

		private void CloseHandler()
		{
			Complete(false);
		}

		private void SuccessHandler()
		{
			_mapUserMarchManager.CancelMarch(_marchId, null);
			Complete(true);
		}
	}
}
