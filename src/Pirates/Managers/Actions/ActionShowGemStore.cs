/*
 * Compares the player's gems with a price and branches on the result. When gems are short, it
 * opens a confirmation window and immediately runs the not-enough handler. Otherwise it runs the
 * enough handler. Confirming the window adds an ActionWaitBuyGems action with the price and stored
 * path. The action always returns true.
 */
using UnityEngine;
using Pirates;
using Records;
using Common.Data;
using Pirates.UI;
using Types;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionShowGemStore : ActionBase
	{
		[Injection.Inject]
		private PlayerProfile _playerProfile;

		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private LocalizationManager _localizationManager;

		[Injection.Inject]
		private IWindowsManager _windowsManager;

		private System.Action _enoughHandler;
		private System.Action _notEnoughHandler;
		private int _price;

		private PathWindow _pathWindow;

		public ActionShowGemStore(ItemLevelCount itemLevelCount, int price, System.Action enoughHandler, System.Action notEnoughHandler, PathWindow path = null)
		:  base()
		{
			_enoughHandler = enoughHandler;
			_notEnoughHandler = notEnoughHandler;
			_price = price;
			_pathWindow = path;
		}

		public override bool Do()
		{
			// Reads the Gems item at level 1 from user storage.
			int gems = _itemManager.UserStorage.GetItemValue((int)Types.ResourceType.Gems, 1);
			// Equal counts are enough: 50 gems at price 50 runs the enough handler, while 30 gems
			// at that price opens the confirmation.
			if (gems < _price)
			{
				ConfirmationWindowData data = new ConfirmationWindowData(
					_localizationManager.Get("not_enough_gems_up"),
					_localizationManager.Get("not_enough_gems"),
					 OnConfirmationSucces, null, false);
				_windowsManager.Open(WindowId.CONFIRMATION_WINDOW, data, null, true);

				// Runs right after the confirmation opens, without waiting for the player's
				// answer.
				if (_notEnoughHandler != null)
					_notEnoughHandler();
			}
			else
			{
				if (_enoughHandler != null)
					_enoughHandler();
			}
			return true;

		}


		private void OnConfirmationSucces()
		{

			_actionManager.AddAction(new ActionBase[] { new ActionWaitBuyGems(_price, _pathWindow) });
		}
	}
}
