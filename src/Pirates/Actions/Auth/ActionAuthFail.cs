/*
 * Opens a confirmation window with a warning title, an authorization-failed message, no callbacks
 * and a Close label on its OK button, then finishes at once.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Actions.Auth
{
	public class ActionAuthFail : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;

		public ActionAuthFail()
		{
		}

		public override bool Do()
		{
			ConfirmationWindowData data = new ConfirmationWindowData("warning", "authorization_failed", null, null, false);
			data.OkButtonText = UIText.Close;
			_windowsManager.Open(WindowId.CONFIRMATION_WINDOW, data);
			return true;
		}
	}
}
