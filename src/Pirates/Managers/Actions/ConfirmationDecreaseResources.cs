/*
 * Spends a resource from the player's storage when enough is held, or queues the default
 * not-enough-gems prompt when not. An amount exactly equal to the required count counts as enough.
 * With no storage for the player, nothing is queued and the action finishes.
 */
using Injection;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ConfirmationDecreaseResources : ActionBase
	{
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private ItemManager _itemManager;
		[Inject]
		private IWindowsManager _windowsManager;
		private int _resourceId;
		private int _resourceCount;
		private ItemStorage _itemStorage;

		public ConfirmationDecreaseResources(int resourceId, int resourceCount, int windowID)
		{
			_resourceId = resourceId;
			_resourceCount = resourceCount;
		}

		public override bool Do()
		{
			_itemStorage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);

			if(_itemStorage == null)
				return true;

			int countResource = _itemStorage.GetItemValue(_resourceId, 1);
			if(countResource < _resourceCount)
			{
				AddAction(new ActionConfirmBuyResources());
			}
			else
			{
				AddAction(new DecreaseResources(_resourceId, _resourceCount, (int)ResourceType.Gems));
			}
			return true;
		}
	}
}
