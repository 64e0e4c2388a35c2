/*
 * Routes hero experience items through an ActionIncreaseHeroExp action instead of direct use.
 * Owned items queue that action with no callback. Purchasable ones pass a callback which, when
 * called, queues a buy-and-use action for the same entry with the window data.
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;
using Records;

namespace Pirates.UI.Strategies
{
    public sealed class HeroExpWindowStrategy : BuyAndUseObjectWindowStrategy
    {
        public override void UseItem(ObjectData data, BuyAndUseObjectData windowData, WindowId windowId)
        {
            var refRecord = _itemsMap.GetItemByIdAndLevel(data.ID, data.Level);
            if (data.IsBelongToPlayer) _actionManager.AddAction(new ActionIncreaseHeroExp(refRecord, null));
            else _actionManager.AddAction(new ActionIncreaseHeroExp(refRecord, () =>
                    _actionManager.AddAction(new ActionBuyAndUseItem(GenerateItem(data, windowData, windowId), (int)windowId, windowData))));
        }
    }
}
