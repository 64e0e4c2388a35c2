/*
 * Closes every open window and shows a single update prompt whose confirm and close callbacks
 * decide what happens next. Confirming while the reconnection manager reports an old app version
 * opens the store page for Android or iPhone and then quits. Confirming in any other case just
 * closes the prompt. Closing the prompt always quits the application.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.Actions
{
	public class ActionRequirementUpdateApp : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private ApplicationReconnectionManager _reconnectionManager;

		public ActionRequirementUpdateApp()
		{
		}

		public override bool Do()
		{
			_windowsManager.CloseAll();
			UpdateAppWindowData data = new UpdateAppWindowData("update_up", "update_text", "update", ConfirmHandler, CloseHandler);
			_windowsManager.Open(WindowId.CONFIRM_UPDATE_APP, data);
			return base.Do();
		}

		private void ConfirmHandler()
		{
			if(_reconnectionManager.OldAppVersion)
			{
			    if (Application.platform == RuntimePlatform.Android)
			    {
			        Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
			    }
			    else if (Application.platform == RuntimePlatform.IPhonePlayer)
			    {
			        Application.OpenURL("https://itunes.apple.com/us/app/idYOUR_APP_STORE_ID?ls=1&mt=8");
			    }

				CloseHandler();
			}
			else
			{
				_windowsManager.Close(WindowId.CONFIRM_UPDATE_APP, true);
			}
		}

		private void CloseHandler()
		{
			Application.Quit();
		}
	}
}
