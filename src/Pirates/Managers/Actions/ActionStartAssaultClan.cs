/*
 * Asks the player to confirm starting a clan assault, showing how many troops are present out of
 * the total. While the window is open it listens for changes to the same assault and closes the
 * window once the assault leaves the gathering stage. Dispose removes that listener. Closing the
 * window completes with failure, and confirming completes with success.
 */
using Injection;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Utilities;
using Map;

namespace Pirates.Managers.Actions
{
	public sealed class ActionStartAssaultClan : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private MapUserMarchManager _mapUserMarchManager;

		private readonly int _marchId;
		private readonly int _countTroops;
		private readonly int _totalCountTroops;

	    public ActionStartAssaultClan(int marchId, int countTroops, int totalCountTroops)
		{
			_marchId = marchId;
			_countTroops = countTroops;
			_totalCountTroops = totalCountTroops;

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
		    // With 12 of 20 troops, the second line holds the countable text for 12, then the
		    // localized From text, then the countable text for 20.
		    string desc = string.Format("{0}:\n{1} {2} {3}", _localizationManager.Get("storm_force_start"),
		        TextsUtilites.GetCountableText(_countTroops), _localizationManager.Get(UIText.From),
		        TextsUtilites.GetCountableText(_totalCountTroops));

			_windowsManager.Open(WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData(_localizationManager.Get(title), desc, SuccessHandler, CloseHandler, false));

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
		    MVC.Log.NotImplementedException();
			Complete(true);
		}
	}
}
