/*
 * Shows a two-line info popup saying an account link has finished, with the linked auth service
 * named through a localized string. The constructor stores which service it was. Do maps that
 * service to a localization key, formats it into the top message, and finishes at once by
 * returning true.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Windows;

namespace Pirates.Actions.Auth
{
	public class ActionAuthCompleted : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private LocalizationManager _localization;
		private AuthServiceType _service;

		public ActionAuthCompleted(AuthServiceType service)
		{
			_service = service;
		}

		public override bool Do()
		{
			string service = null;
			// An enum value outside these three cases leaves service null, and that null is then
			// passed to the localization lookup.
			switch(_service)
			{
				case AuthServiceType.Facebook:
					service = "facebook";
					break;
				case AuthServiceType.GooglePlay:
					service = "google_play";
					break;
				case AuthServiceType.GameCenter:
					service = "game_center";
					break;
			}
			InfoTwoMessagePopupData data = new InfoTwoMessagePopupData
			{
				TitleKey = "completed",
				MessageTopKey = string.Format(_localization.Get("base_link_completed_1"), _localization.Get(service)),
				MessageBottomKey = "base_link_completed_2",
				ButtonLabel = UIText.Close
			};
			_windowsManager.Open(WindowId.INFO_TWO_MESSAGE, data);
			return true;
		}
	}
}
