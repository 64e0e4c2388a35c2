/*
 * Buys one unit of an item at its configured price, then either uses it or removes it from the
 * user. Do looks up the buy requirement for the item's id and level and queues a resource spend
 * with a path back to the given window. SuccessCompleteHandler then records the purchase. When
 * built from an Item, the bought item is used; when built from an id and level, the item is
 * removed from the user instead.
 */
using Injection;
using MVC;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionBuyAndUseItem : ActionBase
	{
		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		[Inject]
		private ThingsManager _thingsManager;
		private int _id;
		private int _level;
		private int _price;
		private int _windowID;
		private Item _item;
		private WindowData _windowData;

		public ActionBuyAndUseItem(Item item, int windowID, WindowData windowData = null)
		{
			_id = item.ID;
			_level = item.Level;
			_windowID = windowID;
			_item = item;
			_windowData = windowData;
		}

		public ActionBuyAndUseItem(int itemId, int itemLevel, int windowID, WindowData windowData = null)
		{
			_id = itemId;
			_level = itemLevel;
			_windowID = windowID;
			_windowData = windowData;
			_item = null;
		}

		public override bool Do()
		{
			RequirementItemRecord price = GetPrice(_id);
			// Without a price record nothing is queued, and the action finishes without buying
			// anything.
			if(price == null)
			{
				return true;
			}

			AddAction(new ActionSpendResource(price.id, price.value, new PathWindow { Id = (WindowId)_windowID, data = _windowData }));

			return true;
		}

		protected override void SuccessCompleteHandler()
		{
			_thingsManager.BuyItem(_id, _level, 1);
			if(_item != null)
			{
				_thingsManager.UseItem(_item);
			}
			else
			{
				_thingsManager.RemoveItemFromUser(_id, _level);
			}
		}

		/// <summary>
		/// Returns the first requirement of the item's buy record at the stored level. Returns null
		/// if the record map was not injected or no record exists.
		/// </summary>
		private RequirementItemRecord GetPrice(int id)
		{
			if(_requirementRecordMap == null)
			{
				return null;
			}
			RequirementActorRecord record = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, id, _level);
			RequirementItemRecord value = record?.GetFirst();
			return value;
		}
	}
}
