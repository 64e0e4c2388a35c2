/*
 * Asks the player to confirm buying an item, passing the resource count to the confirmation window
 * for display. It completes with success only when the player confirms. No cancel handler is
 * given, and Do returns false to wait for that callback.
 */
using Injection;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionConfirmationSpendResources : ActionBase
	{
		[Inject]
		private IWindowsManager _windowsManager;
		[Inject]
		private LocalizationManager _localizationManager;
		private int _resourceCount;

		public ActionConfirmationSpendResources(int resourceCount)
		{
			_resourceCount = resourceCount;
		}

		public override bool Do()
		{
			ConfirmationWindowData data = new ConfirmationWindowData(_localizationManager.Get(UIText.BuyItemUp), _localizationManager.Get(UIText.BuyItem),
				_resourceCount, false,
				() =>
				{
					Complete(true);
				}, null);
			_windowsManager.Open(WindowId.CONFIRMATION_WINDOW, data);
			return false;
		}
	}
}
