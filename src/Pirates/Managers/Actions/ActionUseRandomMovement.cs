/*
 * Uses a random-move item. If every move condition for a default point holds, one item is used
 * through the things manager. Otherwise it adds an action that opens the move conditions for the
 * item's record, that point and the user's server. A null item does nothing.
 */
using System.Linq;
using Common.Data;
using Records;
using Types;
using Records.Initialization;
using Map;

namespace Pirates.Managers.Actions
{
	public class ActionUseRandomMovement : ActionBase
	{
		[Injection.Inject] private MapMoveBaseManager _mapMoveBaseManager;
		[Injection.Inject] private MapManager _mapManager;
		[Injection.Inject] private global::Records.ItemsMap _itemsMap;
		[Injection.Inject] private ThingsManager _thingsManager;
		private IdLevelCount _item;

			public ActionUseRandomMovement(IdLevelCount item)
		{
			_item = item;
		}

        public override bool Do()
		{
            if (_item == null) return true;
            // The same default Point is used for both the condition check and the conditions
            // window.
            var randomPoint = new Point();
            // All returns true on an empty sequence, so when no conditions are listed the item is
            // used.
            var allConditionValid = _mapMoveBaseManager.AvailableMove(randomPoint).All(m => m.Condition);
            if (allConditionValid)
			{
				// Exactly one item of the given id and level is consumed.
				_thingsManager.UseItem(new Item { ID = _item.id, Level = _item.level, Quantity = 1 });
			}
			else
			{
				var itemRecord = _itemsMap.GetItemByIdAndLevel(_item.id, _item.level);
				_actionManager.AddAction(new ActionBase[] { new ActionMapOpenMoveBaseCondition(itemRecord, randomPoint, _mapManager.UserServerId, null) });
			}
			return true;
		}
	}
}
