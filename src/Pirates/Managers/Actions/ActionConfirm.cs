/*
 * Shows a confirmation window built from two localization keys and completes with success or
 * failure depending on which button the player picks. Both keys default to the not-enough-gems
 * texts, including when null is passed to the two-key constructor. Do returns false, so the result
 * comes only from the window callbacks.
 */
using Injection;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionConfirm : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private ItemManager _itemManager;
		[Inject]
		private LocalizationManager _localizationManager;
		private string _titleKey = "not_enough_gems_up";
		private string _descKey = "not_enough_gems";

		public ActionConfirm()
		{ }

		public ActionConfirm(string titleKey, string descKey)
		{
			_titleKey = titleKey ?? "not_enough_gems_up";
			_descKey = descKey ?? "not_enough_gems";
		}

		public override bool Do()
		{
			string title = _localizationManager.Get(_titleKey);
			string desc = _localizationManager.Get(_descKey);

			_windowsManager.Open(true, WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData(title, desc, SuccessHandler, CancelHandler, false));

			return false;
		}

		private void SuccessHandler()
		{
			Complete(true);
		}

		private void CancelHandler()
		{
			Complete(false);
		}
	}
}
