/*
 * Buys one unit of an item by queueing a spend of resource id 1 that uses the not-enough-gems
 * texts. Do looks up the item's buy price for its id and level. If no price is found, it logs a
 * payment line and fails; otherwise it queues a spend that can route back to the given window and
 * its data. Once the chain succeeds, SuccessCompleteHandler records the purchase; cancelling does
 * nothing.
 */
using Injection;
using MVC;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
	public class ActionBuyItem : ActionBase
	{
		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		[Inject]
		private ThingsManager _thingsManager;
		[Inject]
		private IWindowsManager _windowManager;
		private int _id;
		private int _level;
		private int _price;
		private int _windowID;
		private WindowData _data;

		public ActionBuyItem(int ID, int Level, int windowID)
		{
			_id = ID;
			_level = Level;
			_windowID = windowID;
		}

		public ActionBuyItem(int ID, int Level, int windowID, WindowData data) : this(ID, Level, windowID)
		{
			_data = data;
		}

		public override bool Do()
		{
			RequirementItemRecord record = GetPrice(_id, _level);
			if(record == null)
			{
				Log.Format(Channel.Payment, "<color=olive><size=15><b>Price not found,id: {0}, level: {1}</b></size></color>", _id, _level);
				return false;
			}
			// Only the record's value is taken as the amount. Title and description keys and the
			// optional window data from the second constructor go in explicitly.
			AddAction(new ActionSpendResource(new ActionSpendData { ResourceId = 1, ResourceCount = record.value, WindowId = (WindowId)_windowID, WindowData = _data, TitleKey = "not_enough_gems_up", DescKey = "not_enough_gems" }));
			return true;
		}

		protected override void SuccessCompleteHandler()
		{
			if(_thingsManager != null)
			{
				_thingsManager.BuyItem(_id, _level, 1);
			}
		}

		protected override void CancelCompleteHandler()
		{
		}

		/// <summary>
		/// Returns the first requirement in the buy record for this id and level, or null when the
		/// map is missing or holds no record.
		/// </summary>
		private RequirementItemRecord GetPrice(int id, int level)
		{
			if(_requirementRecordMap == null)
			{
				return null;
			}
			RequirementActorRecord record = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, id, level);
			RequirementItemRecord value = record?.GetFirst();
			return value;
		}
	}
}
