/*
 * Hands out item storages per location and turns item references into display text. Storages are
 * created on first request, dependency-injected and cached by location id; the current player's
 * storage is the one keyed by their user id. Purchases reported by the purchase manager are
 * credited to that storage, and Dispose disposes and drops every cached storage. GetFormattedName
 * resolves an id and level through the item map and, for unit and crate items, through the first
 * entry they contain, then picks a name-with-level or name-with-quantity format from the item
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Context;
using Integration;
using Records;
using Records.Initialization;
using Injection;
using MVC;
using Pirates.Records;
using Pirates.UI.Components;
using Types;
using Utilities.ExtensionsMethods;
using Logger = Common.Utilities.Logger;

namespace Pirates.Managers
{
    public class ItemManager : global::Managers.Manager
    {
        [Inject]
        private IContext _context;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private PurchaseManager _purchaseManager;

        [Inject]
        private LotRecordMap _lotRecordMap;

        [Inject]
        private ThingsManager _thingsManager;

        [Inject]
        private ItemsMap _itemsMap;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;

        [Inject]
        private UnitRecordMap _unitRecordMap;

        /// <summary>
        /// Cached storages keyed by location id; filled lazily by GetStorage.
        /// </summary>
        private readonly Dictionary<int, ItemStorage> _storages;

        public ItemManager()
        {
            this._storages = new Dictionary<int, ItemStorage>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Purchases are credited only from this subscription onward.
            this._purchaseManager.PURCHASED += this.PurchaseHandler;
        }

        public ItemStorage GetStorage(int locationId)
        {
            ItemStorage temp = this._storages.GetValue(locationId);
            if (temp == null)
            {
                temp = new ItemStorage();
                this._storages.Add(locationId, temp);
                // Injection runs before the storage is returned, so its item map is in place for
                // type lookups.
                this._context.Injector.Inject(temp);
            }
            return temp;
        }

        public ItemStorage UserStorage
        {
            get
            {
                return this.GetStorage(this._playerProfile.PlayerInfo.UserId);
            }
        }

        public override void Dispose()
        {
            foreach (ItemStorage itemStorage in this._storages.Values)
            {
                itemStorage.Dispose();
            }
            this._storages.Clear();
        }

        private void PurchaseHandler(int lotId)
        {
            LotRecord lot = this._lotRecordMap.GetItemById(lotId);
            ItemStorage itemStorage = this.UserStorage;
            if (lot == null || itemStorage == null)
            {
                return;
            }
            // The lot's count plus bonus is added to item id 1 at level 1 before any listed items;
            // e.g. count 100 and bonus 20 add 120.
            itemStorage.IncreaseItemValue(1, lot.count+lot.bonus, 1);
            if (lot.items == null || lot.items.Length == 0)
            {
                return;
            }
            // A lot without listed items stops after that first credit; otherwise the things
            // manager is told about the items and each is then added to the storage at its own
            // level.
            this._thingsManager.UpdateUserItems(lot.items);
            for (int i = 0; i < lot.items.Length; i++)
            {
                itemStorage.IncreaseItemValue(lot.items[i]);
            }
        }

        public string GetFormattedName(ItemLevelCount data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            ItemRecord itemData = this._itemsMap.GetItemByIdAndLevel(data.id, data.level);
            if (itemData == null)
            {
                return string.Empty;
            }

            // Unit bundles are named after their first unit: after a range check the unit's levels
            // array is indexed directly with the entry's level, the text uses that entry's count,
            // and any missing link returns an empty string.
            if (itemData.actionType == ItemActionType.AddUnits && itemData.items.IsNullOrEmpty() == false)
            {
                ItemLevelCount firstUnit = itemData.items.FirstOrDefault();
                if (firstUnit == null)
                {
                    return string.Empty;
                }

                UnitRecord unitRecord = this._unitRecordMap.GetById(firstUnit.id);
                if (unitRecord == null || unitRecord.levels.IsNullOrEmpty() || unitRecord.levels.IsIndexInRange(firstUnit.level) == false)
                {
                    return string.Empty;
                }

                UnitLevelRecord unitLevel = unitRecord.levels[firstUnit.level];
                return unitLevel == null ? string.Empty : this.GetNameAndQuantity(unitLevel.name, firstUnit.count);
            }
            else if (itemData.actionType == ItemActionType.AddCrates && itemData.items.IsNullOrEmpty() == false)
            {
                // For crate items the first content decides: a material or rune content yields its
                // own name and level, and any other content falls through to the checks on the
                // crate itself below.
                ItemLevelCount firstItem = itemData.items.FirstOrDefault();
                if (firstItem == null)
                {
                    return string.Empty;
                }

                ItemRecord itemRecord = this._itemsMap.GetItemByIdAndLevel(firstItem.id, firstItem.level);
                if (itemRecord == null)
                {
                    return string.Empty;
                }

                if (itemRecord.type == ItemTypes.Material || itemRecord.type == ItemTypes.Rune)
                {
                    return this.GetNameAndLevel(itemRecord.name, itemRecord.level);
                }
            }

            // Materials and runes show their level, while resources, currencies and things show
            // the requested count; any other type yields an empty string.
            if (itemData.type == ItemTypes.Material || itemData.type == ItemTypes.Rune)
            {
                return this.GetNameAndLevel(itemData.name, itemData.level);
            }
            else if (itemData.type == ItemTypes.Resource || itemData.type == ItemTypes.Currency)
            {
                return this.GetNameAndQuantity(itemData.name, data.count);
            }
            else if (this._thingsManager.IsThing(data.id))
            {
                return this.GetNameAndQuantity(itemData.name, data.count);
            }

            return string.Empty;
        }

        private string GetNameAndLevel(string name, int level)
        {
            // The name is a localization key; the level text comes from the color configurator.
            return string.Format("{0} {1}", this._localizationManager.Get(name), this._colorLevelItemConfigurator.GetColoredLevel(level));
        }

        private string GetNameAndQuantity(string name, int quantity)
        {
            return string.Format("{0}{1}", this._localizationManager.Get(name), this.GetFormattedQuantity(quantity));
        }

        private string GetFormattedQuantity(int val)
        {
            // Appended directly after the name, so the result reads name, colon, then the colored
            // count and the localized "pcs" text.
            return string.Format(": <color=#ffb837ff>{0} {1}</color>", val, this._localizationManager.Get("pcs"));
        }
    }
}
