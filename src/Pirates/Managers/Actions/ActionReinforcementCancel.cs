/*
 * Sends a reinforcement back, first refusing with an error notification while its base is under
 * attack. Otherwise it asks the player to confirm. Confirming cancels the reinforcement's march by
 * its id, passes the reinforcement to the optional callback and completes with success, while
 * closing completes with failure. The under-attack check reads the stored campaign data as
 * reinforcement data.
 */
using Injection;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Map;

namespace Pirates.Managers.Actions
{
	public sealed class ActionReinforcementCancel : ActionBase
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

		private readonly MapCampaignData _reinforcement;
		private readonly ReinforcementSuccessCancelCallback _callback;


		public ActionReinforcementCancel(MapCampaignData reinforcement, ReinforcementSuccessCancelCallback callback)
		{
			_reinforcement = reinforcement;
			_callback = callback;
		}

		public override bool Do()
		{
			var isUnderAttack = (_reinforcement as ReinforcementData).BaseIsUnderAttack;

			if(isUnderAttack)
			{
				_notificationManger.NotifyError("err_reinforcement_send_back_base_under_attack");
				// The refusal finishes the action at once without opening any window.
				return true;
			}

			const string title = "warning";
			const string desc = "march_reinforcement_send_back";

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
			_mapUserMarchManager.CancelMarch(_reinforcement.Id, null);
			if(_callback != null)
			{
				_callback(_reinforcement);
			}
			Complete(true);
		}
	}
}
