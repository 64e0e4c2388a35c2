/*
 * Withdraws one of the player's garrisons, choosing the route by the garrison's type. A resource
 * garrison is handed to the map capture-cancel action with its coordinates. A location garrison is
 * refused with an error while its base is under attack; otherwise the player is asked to confirm.
 * Confirming cancels the march, passes the march id to the optional callback and completes with
 * success, while closing completes with failure.
 */
using Injection;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Map;

namespace Pirates.Managers.Actions
{
	public sealed class ActionGarrisonCancel : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private INotificationManager _notificationManger;
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private MapUserMarchManager _mapUserMarchManager;
		[Inject]
		private MapUserManager _mapUserManager;

		private readonly int _marchId;
		private readonly GarrisonSuccessCancelCallback _callback;

		public ActionGarrisonCancel(int marchId, GarrisonSuccessCancelCallback callback)
		{
			_marchId = marchId;
			_callback = callback;
		}

		public override bool Do()
		{
			var garrison = _mapUserMarchManager.Garrisons.GetMarch(_marchId);

			if(garrison is ResourcesGarrisonData)
			{
				AddAction(new Map.ActionMapOpenCaptureCancel(garrison.Coordinates));
				return true;
			}

			// Past the resource case, the garrison is read as a location garrison to check whether
			// its base is under attack.
			var isUnderAttack = (garrison as LocationGarrisonData).BaseIsUnderAttack;

			if(isUnderAttack)
			{
				_notificationManger.NotifyError("err_reinforcement_retreat_base_under_attack");
				return true;
			}

			const string title = "warning";
			const string desc = "march_reinforcement_retreat";

			_windowsManager.Open(WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData(
				_localizationManager.Get(title),
				_localizationManager.Get(desc),
				SuccessHandler, CloseHandler, false));

			return false;
		}

		private void CloseHandler()
		{
			Complete(false);
		}

		private void SuccessHandler()
		{
			_mapUserMarchManager.CancelMarch(_marchId, null);
			if(_callback != null)
			{
				_callback(_marchId);
			}
			Complete(true);
		}
	}
}
