/*
 * Adapts the buy-and-use window for extracting a rune. The list always gains a free default entry,
 * is cut down to entries at or above the rune's level, and is sorted. Owned items go through
 * DoItemAction instead of UseItem, and generated items target the window id.
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.UI.Strategies
{
    public class ExtractRuneWindowStrategy : BuyAndUseObjectWindowStrategy
    {
        /// <summary>
        /// Image id for the free default entry.
        /// </summary>
        private const string kDefaultRuneKnifeSprite = "set1_weapon";
        #region BuyAndUseWindowStrategy implementation
        public override ObjectsWindowData GetResourceData (BuyAndUseObjectData windowData)
        {
            var data = base.GetResourceData(windowData);
            string name = _localizationManager.Get("extract_free_item");
            string descr = _localizationManager.Get("extract_free_item_text");
            // ID -1 marks the free default entry; the filter below keeps it whatever its level.
            var defaultItem = new ObjectData(-1, 0, 0, kDefaultRuneKnifeSprite, name, descr,
                0, true, -1, 0, Rubric.None, null) ;
            data.ObjectsData.Add(defaultItem);
            // Keeps entries at or above the rune's level. For example, with a rune at level 2,
            // entries at levels 1, 2 and 3 reduce to 2 and 3 plus the default, which then sorts
            // first at level 0.
            data.ObjectsData = new List<ObjectData>(
                    from temp in data.ObjectsData
                    where temp != null && (temp.Level >= windowData.RuneItem.Level || temp.ID == -1)
                    select temp);
            data.ObjectsData.Sort(SortFunction);
            return data;
        }

        public override void UseItem(ObjectData data, BuyAndUseObjectData windowData, WindowId windowId)
        {
            if (data.IsBelongToPlayer) _thingsManager.DoItemAction(GenerateItem(data, windowData, windowId));
            else _actionManager.AddAction(new ActionBuyAndUseItem(GenerateItem(data, windowData, windowId), (int)windowId, windowData));
        }

        public override void LocalizateData (BuyAndUseObjectData data)
        {
            base.LocalizateData(data);
            // Blanks the zero-count message that the base method just set.
            data.CountMessageZero = string.Empty;
        }
        #endregion

        #region BuyAndUseWindowStrategy overrided methods
        protected override Item GenerateItem(ObjectData data, BuyAndUseObjectData windowData, WindowId windowId)
        {
            var generatedItem = base.GenerateItem(data, windowData, windowId);
            // Replaces the target id copied from the window data with the window id's number.
            generatedItem.TargetID = (int)windowId;
            return generatedItem;
        }
        #endregion

        #region Private Methods
        private int SortFunction (ObjectData data1, ObjectData data2)
        {
            // Orders by level ascending, and by ID ascending within equal levels.
            return data1.Level.Equals(data2.Level) ? data1.ID.CompareTo(data2.ID) : data1.Level.CompareTo(data2.Level);
        }
        #endregion
    }
}
