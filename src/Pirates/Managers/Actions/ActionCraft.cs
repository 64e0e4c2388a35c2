/*
 * Starts crafting a recipe from the given ingredient slots. For each slot it records the
 * ingredient in the hero inventory's crafting items and adds a DecreaseResources follow-up action.
 * Only then does it ask CraftManager to start the craft, so ingredients are handled before the
 * craft begins.
 */
using Common.Data;
using Records.Initialization;
using Injection;
using Pirates.UI;
using Types;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public class ActionCraft : ActionBase
    {
        [Inject]
        private CraftManager _craftManager;

        [Inject]
        private HeroInventoryManager _inventoryManager;

        private int _id;
        private bool _instant;
        private ItemLevelCount[] _slots;

        public ActionCraft(int id, ItemLevelCount[] slots, bool instant)
        {
            _id = id;
            _slots = slots;
            _instant = instant;
        }

        public override bool Do()
        {
            DecreaseResources();
            _craftManager.StartCraft(_id, _slots, _instant);
            return true;
        }

        /// <summary>
        /// Each slot's id, level and count are copied into an IdLevelCount for the inventory and
        /// passed as id, count, level to the DecreaseResources action.
        /// </summary>
        private void DecreaseResources()
        {
            foreach (ItemLevelCount slot in _slots)
            {
                _inventoryManager.AddCraftingItem(new IdLevelCount { id = slot.id, level = slot.level, count = slot.count }, false);
                AddAction(new DecreaseResources(slot.id, slot.count, slot.level));
            }
        }
    }
}
