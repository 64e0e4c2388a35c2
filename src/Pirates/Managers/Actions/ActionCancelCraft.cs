/*
 * Cancels crafting at an object and gives the crafting items back to the user's storage. The
 * inventory's crafting list is passed to the craft logic's Cancel. Then each entry's count is
 * added back at its id and level, and the crafting list is cleared last.
 */
using System.Collections.Generic;
using Common.Data;
using Injection;
using Locations;
using Net;
using Types;

namespace Pirates.Managers.Actions
{
    public class ActionCancelCraft : ActionBase
    {
        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private HeroInventoryManager _inventoryManager;

        private int _objectId;

        /// <summary>
        /// Fetched from the current location on first access and cached, so a later location change
        /// is not seen.
        /// </summary>
        private CraftLogic CraftLogic
        {
            get
            {
                if (_craftLogic == null)
                {
                    _craftLogic = _locationModel.Current.Get<CraftLogic>();
                }

                return _craftLogic;
            }
        }

        private CraftLogic _craftLogic;

        public ActionCancelCraft(int objectId)
        {
            _objectId = objectId;
        }

        public override bool Do()
        {
            // The same list instance is refunded after Cancel, so the refund uses whatever entries
            // it holds at that point.
            List<IdLevelCount> cardIds = _inventoryManager.Crafting;
            CraftLogic.Cancel(_objectId, cardIds);
            foreach (var idLevelCount in cardIds)
            {
                _itemManager.UserStorage.IncreaseItemValue(idLevelCount.id, idLevelCount.count, idLevelCount.level);
            }

            // Cleared only after every entry has been added back to storage.
            _inventoryManager.ClearCraftingItems();

            return true;
        }
    }
}
