/*
 * Builds the boost window's item list and handles boost use, with a confirmation step when another
 * boost of the same category is already running. GetResourceData first lists owned items whose
 * boost category equals the window's category, then adds boosts of that category that are for sale
 * and not already owned. UseItem applies the boost directly when nothing in the category is active
 * or the chosen boost is the active one. Otherwise it opens a replacement popup whose confirm
 * action calls ApplyItem, which either uses an owned item or queues a buy-and-use action.
 */
using Common.Data;
using Injection;
using Managers;
using MVC;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.ObjectReplace;
using Pirates.UI.ObjectReplace.Data;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using System.Collections.Generic;
using System.Linq;
using Types;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Strategies
{
    /// <summary>
    /// Стратегия окон покупки и использования бустов
    /// </summary>
    public class BoostWindowStrategy : BuyAndUseObjectWindowStrategy
    {
        /// <summary>
        /// Injected, but only checked for null inside the popup progress callback.
        /// </summary>
        [Inject]
        TimerManager _timeManager;
        #region Override Methods
        public override ObjectsWindowData GetResourceData(BuyAndUseObjectData windowData)
        {
            if (windowData == null || _thingsManager == null || _boostManager == null) return null;
            string category = windowData.CategoryName;
            var itemsData = new List<ObjectData>();
            // Starts as an empty array so the purchasable pass below gets a non-null owned list
            // even when the inventory pass is skipped.
            ItemLevelCount[] userItems = new List<ItemLevelCount>().ToArray();

            //Проверяем предметы игрока
            if (!_thingsManager.UserItems.IsNullOrEmpty() && _itemsMap != null)
            {
                userItems = _thingsManager.UserItems.ToArray();
                foreach (var record in userItems)
                {
                    if (record == null) continue;
                    // Owned items are matched by their boost category here, not through the base
                    // class's category filters.
                    string recordCategory = _boostManager.GetBoostCategory(record.id);
                    if (recordCategory != category) continue;

                    var obj = CreateObjDataByItemRecord(record);
                    if (obj)
                    {
                        itemsData.Add(obj);
                    }
                }
            }

            // Boosts of the category. Each is dropped below if it is not for sale, or if the
            // player already owns a positive count at that id and level, because the two-argument
            // CreateObjDataByItemRecord then returns null.
            var userBoosts = _boostManager.GetItemsByCategory(category);

            foreach (var record in userBoosts)
            {
                if (record == null) continue;
                ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(record.id, record.level);
                if (itemRecord == null || !itemRecord.forSale) continue;

                var obj = CreateObjDataByItemRecord(new IdLevel
                {
                    id = record.id,
                    level = record.level
                }, userItems.ToArray());
                if (obj)
                {
                    itemsData.Add(obj);
                }
            }

            var data = new ObjectsWindowData();
            data.ObjectsData = itemsData.ToList();

            // An empty list is still returned rather than null; the miss is only logged.
            if (data.ObjectsData.Count == 0)
                Log.Format(Channel.HeroItems, "<color=red><size=10><b>{0}</b></size></color>", "Item not found");

            return data;
        }
        public override void UseItem(ObjectData data, BuyAndUseObjectData windowData, WindowId windowId)
        {
            if (_boostManager == null || _itemsMap == null || _spriteManager == null) return;
            string category = _boostManager.GetBoostCategory(data.ID);
            BoostItem activeBoost = _boostManager.GetCategoryActiveBoost(category);
            bool isAnyActive = activeBoost != null;
            bool isActiveBoost = activeBoost != null && activeBoost.id == data.ID;

            // True when no boost in the category is active, or when the chosen boost's id is the
            // active one. For example, with active id 7 and chosen id 7, the boost is applied
            // again directly.
            if (isAnyActive && isActiveBoost || !isAnyActive)
            {
                ApplyItem(data, windowData, windowId);
                return;
            }

            if (isAnyActive && !isActiveBoost)
            {
                // A different boost of the same category is running. The popup shows its nominal
                // and icon and lets the player confirm replacing it.
                var popupData = new ObjectReplaceData();
                popupData.ActiveBoost = activeBoost;
                ItemRecord activeObjectRec = _itemsMap.GetItemByIdAndLevel(activeBoost.id, activeBoost.level);
                popupData.Nominal = _thingsManager.GetNominalDescription(activeObjectRec);
                popupData.Icon = _spriteManager.GetSprite(activeObjectRec.icon);
                popupData.OnConfirmAction = () =>
                {
                    ApplyItem(data, windowData, windowId);
                };
                // Reads the active boost's remaining time whenever the popup asks, and returns 0
                // when the timer manager was not injected.
                popupData.ProgressAction = () =>
                {
                    if (popupData == null || popupData.ActiveBoost == null || _timeManager == null)
                        return 0;
                    else return popupData.ActiveBoost.RemainingTime;
                };
                _windowsManager.Open(WindowId.OBJECT_REPLACING_POPUP, popupData);
            }
        }

        private void ApplyItem(ObjectData data, BuyAndUseObjectData windowData, WindowId windowId)
        {
            // Unlike the base UseItem, the buy-and-use action here is built without the window
            // data.
            if (data.IsBelongToPlayer)
                _thingsManager.UseItem(GenerateItem(data, windowData, windowId));
            else _actionManager.AddAction(new ActionBuyAndUseItem(GenerateItem(data, windowData, windowId), (int)windowId));
        }
        #endregion
    }
}
