/*
 * Waits until the player holds at least a given number of gems, opening the gems shop if needed.
 * Do finishes at once when enough gems are already held. Otherwise it opens the shop, with a
 * return path when one was given, and subscribes to storage changes and window hides. A gem change
 * that reaches the target closes the shop and opens the stored popup. Hiding the shop completes
 * the action, with success only if the gem count now meets the target.
 */
using Injection;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionWaitBuyGems : ActionBase
	{
		[Inject]
		private IWindowsManager _windowManager;
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private ItemManager _itemManager;
		private ItemStorage _itemStorage;
		private int _gemsCount;
		private PathWindow _path;
		private PathWindow _popupPath;

		public ActionWaitBuyGems(int gemsCount, PathWindow path = null, PathWindow popupPath = null)
		{
			_gemsCount = gemsCount;
			_path = path;
			_popupPath = popupPath;
		}

		public override bool Do()
		{
			_itemStorage = _itemManager.UserStorage;
			if(_itemStorage.GetItemValue((int)ResourceType.Gems, 1) >= _gemsCount)
			{
				return true;
			}

			// The shop is not reopened when it is already the current window, but the handlers are
			// still attached.
			if(_windowManager.CurrentWindow != WindowId.SHOP_GEMS)
			{
				if(_path == null)
				{
					_windowManager.Open(true, WindowId.SHOP_GEMS, null);
				}
				else
				{
					_windowManager.Open(WindowId.SHOP_GEMS, null, _path);
				}
			}

			_itemStorage.CHANGE_ITEM += ChangeItemHandler;
			_windowManager.HIDE += HideWindowHandler;

			return false;
		}

		private void HideWindowHandler(WindowId windowId)
		{
			if(windowId == WindowId.SHOP_GEMS)
			{
				Complete(_itemStorage.GetItemValue((int)ResourceType.Gems, 1) >= _gemsCount);
			}
		}

		private void ChangeItemHandler(int resourceId, int resourceCount)
		{
			// The reported count is compared directly, so 50 gems against a target of 50 is
			// enough.
			if(resourceId == (int)ResourceType.Gems && resourceCount >= _gemsCount)
			{
				_windowManager.Close(WindowId.SHOP_GEMS, false);
				if(_popupPath != null && _windowManager.CurrentPopup != _popupPath.Id)
					_windowManager.Open(_popupPath.Id, _popupPath.data);
			}
		}

		/// <summary>
		/// Both handlers are removed from the storage and the window manager captured in Do.
		/// </summary>
		public override void Dispose()
		{
			_itemStorage.CHANGE_ITEM -= ChangeItemHandler;
			_windowManager.HIDE -= HideWindowHandler;
		}
	}
}
