/*
 * Spends a resource from the player's storage, or sends the player to get more when there is not
 * enough. Do reads the current amount and queues a decrease if it covers the cost. On a gems
 * shortfall it queues a confirmation, then a wait for a gems purchase, then a failure. On a
 * shortfall of any other resource it queues a resource purchase and then a failure. Optional
 * window and popup paths are passed on so the purchase flow can return to them.
 */
using Injection;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionSpendResource : ActionBase
	{
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private ItemManager _itemManager;
		private ActionSpendData _data;
		private ItemStorage _itemStorage;

		public ActionSpendResource(int resourceId, int resourceCount, PathWindow windowPath = null,
			PathWindow popupPath = null)
		{
			_data = new ActionSpendData();

			_data.ResourceId = resourceId;
			_data.ResourceCount = resourceCount;

			_data.TitleKey = "not_enough_gems_up";
			_data.DescKey = "not_enough_gems";

			if(windowPath != null)
			{
				_data.WindowId = windowPath.Id;
				_data.WindowData = windowPath.data;
			}

			if(popupPath != null)
			{
				_data.PopupId = popupPath.Id;
				_data.PopupData = popupPath.data;
			}
		}

		public ActionSpendResource(ActionSpendData data)
		{
			_data = data;
		}

		public override bool Do()
		{
			_itemStorage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);

			// With no storage for the player, nothing is queued and the action just finishes.
			if(_itemStorage == null)
				return true;

			int countResource = _itemStorage.GetItemValue(_data.ResourceId, 1);

			// For example, holding 40 when 50 are needed takes this shortfall branch, while
			// holding exactly 50 goes to the decrease.
			if(countResource < _data.ResourceCount)
			{
				if(_data.ResourceId == (int)ResourceType.Gems)
				{
					AddAction(new ActionConfirm(_data.TitleKey, _data.DescKey));
					AddAction(new ActionWaitBuyGems(_data.ResourceCount,
						_data.WindowId != 0 ? new PathWindow(_data.WindowId, _data.WindowData) : null,
						_data.PopupId != 0 ? new PathWindow(_data.PopupId, _data.PopupData) : null));
				}
				else
				{
					PathWindow path = null;
					// Unlike the gems branch, a return path here needs both a window id and its
					// data; an id alone gives no path.
					if(_data.WindowId != 0 && _data.WindowData != null)
					{
						path = new PathWindow(_data.WindowId, _data.WindowData);
					}

					AddAction(new ActionBuyResource(_data.ResourceId, _data.ResourceCount, path));
				}
				AddAction(new ActionFail());
			}
			else
			{
				AddAction(new DecreaseResources(_data.ResourceId, _data.ResourceCount, (int)ResourceType.Gems));
			}
			return true;
		}
	}
}
