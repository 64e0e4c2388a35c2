/*
 * Shows a confirmation window with localized title and description keys, which default to the
 * not-enough-gems texts. Confirming runs the supplied callback, or opens the gems shop when none
 * was given. No cancel handler is passed to the window.
 */
using System;
using Injection;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionConfirmBuyResources : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private LocalizationManager _localizationManager;
		private string _title;
		private string _description;
		private Action _confirmAction;

		public ActionConfirmBuyResources()
		{
			_title = "not_enough_gems_up";
			_description = "not_enough_gems";
		}

		public ActionConfirmBuyResources(Action confirmAction)
		{
			_title = "not_enough_gems_up";
			_description = "not_enough_gems";
			_confirmAction = confirmAction;
		}

		public ActionConfirmBuyResources(string title, string description, Action confirmAction)
		{
			// This constructor stores the keys as given, even null, unlike the other two, which
			// fix the not-enough-gems texts.
			_title = title;
			_description = description;
			_confirmAction = confirmAction;
		}

		public override bool Do()
		{
			// The stored keys are localized each time Do runs, so the constructors differ only in
			// which keys and callback they keep.
			_windowsManager.Open(WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData(_localizationManager.Get(_title), _localizationManager.Get(_description), SuccessHandler, null, false));
			return false;
		}

		private void SuccessHandler()
		{
			if(_confirmAction != null)
				_confirmAction();
			else
				_windowsManager.Open(WindowId.SHOP_GEMS, null);
		}
	}
}
