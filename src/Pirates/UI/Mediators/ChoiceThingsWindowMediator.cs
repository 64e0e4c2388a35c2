/*
 * Fills the item-choice window with the hero's inventory items that fit the slot it was opened
 * for, and routes the window's buttons to other windows or actions. Mediate and UnMediate wire the
 * view's click events. ShowStart subscribes to equipment changes and builds the data, and
 * HideStart disposes the view and unsubscribes. Each build turns inventory entries into row
 * entities through the item map, requirement map, sprite manager and cell configurators, sorts
 * them, and hands one model with capacity figures to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Common.Utilities;
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using Types;
using UI;
using UnityEngine;
using Utilities;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Mediators {
    public class ChoiceThingsWindowMediator : LocalizedWindowMediator<ChoiceThingsWindowView> {
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private HeroInventoryManager _inventoryManager;
        [Inject] private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        [Inject] private HeroSetsRecordMap _heroSetsRecordMap;
        [Inject] private HeroManager _heroManager;
        [Inject] private CellLevelConfigurator _cellLevel;
        [Inject] private ActionManager _actionManager;

        /// <summary>
        /// Keeps the view as Target and subscribes the four click handlers; a value that is not a
        /// ChoiceThingsWindowView is logged and leaves the handlers unattached.
        /// </summary>
        public override void Mediate(object value) {
            base.Mediate(value);
            Target = value as ChoiceThingsWindowView;
            if(Target == null) {
                Logger.LogException(new NullReferenceException());
            }else {
                Target.OnClick += OnClickHandler;
                Target.OnInfoClick += OnInfoClickHandler;
                Target.OnCraftClick += OnCraftClickHandler;
                Target.OnExtendClick += OnExtendClickHandler;
            }
        }

        /// <summary>
        /// Removes the same four handlers Mediate added, so the view no longer reaches this
        /// mediator.
        /// </summary>
        public override void UnMediate() {
            base.UnMediate();
            if(Target == null) {
                Logger.LogException(new NullReferenceException());
            }else {
                Target.OnClick -= OnClickHandler;
                Target.OnInfoClick -= OnInfoClickHandler;
                Target.OnCraftClick -= OnCraftClickHandler;
                Target.OnExtendClick -= OnExtendClickHandler;
            }
        }

        /// <summary>
        /// Subscribes before the first build so equipment changes made while the window is open
        /// rebuild the list.
        /// </summary>
        public override void ShowStart() {
            base.ShowStart();
            _inventoryManager.OnEquipmentChange += OnEquipmentChange;
            SetData();
        }

        /// <summary>
        /// Removing the subscription here stops a hidden window from rebuilding on every later
        /// equipment change.
        /// </summary>
        public override void HideStart() {
            base.HideStart();
            Target.Dispose();
            _inventoryManager.OnEquipmentChange -= OnEquipmentChange;
        }

        /// <summary>
        /// True when the object id is among those dressed in the given slot for the hero's active
        /// preset; the sort puts such items first.
        /// </summary>
        private bool IsDressed(int objectId, HeroSlotType slotType) {
            List<int> inventoryItemList = _inventoryManager.GetDressedObjectIds(slotType, _heroManager.ActivePreset);
            return inventoryItemList.Contains(objectId);
        }

        /// <summary>
        /// Rebuilds the whole model from scratch on show and on every equipment change, so it keeps
        /// nothing from earlier builds.
        /// </summary>
        private void SetData() {

            var windowData = Data as ChoiceThingsWindowData;
            if(windowData == null) {
                Logger.LogException(new NullReferenceException("ChoiceThingsWindowData is null"));
                return;
            }

            var model = new ChoiseThingsWindowModel();
            model.Items.AddRange(ItemsList());
            model.MaxCapacity = _heroManager.InventorySize;
            // Capacity counts every inventory entry, including level-0 entries and items of other
            // slots that ItemsList drops, so it can exceed the number of listed rows.
            model.Capacity = _inventoryManager.Inventory.Count;
            Target.TitleLabel = windowData.Title;
            Target.ButtonText = _localizationManager.Get(UIText.Craft);
            Target.BtnExtendedText = _localizationManager.Get("extend");
            Target.WarningText = _localizationManager.Get("no_arfit");
            // The warning shows only when no entry passed the filters in ItemsList.
            Target.ShowWarning = model.Items.Count == 0;
            Target.SetData(model);
        }

        /// <summary>
        /// Both arguments are ignored; any equipment change triggers a full rebuild.
        /// </summary>
        private void OnEquipmentChange(int value, int slot) {
            SetData();
        }

        /// <summary>
        /// Passes the clicked item and this window's slot on, and the PathWindow carries this
        /// window's id and data so the description window can lead back here.
        /// </summary>
        private void OnClickHandler(int id, int objectId) {
            var windowData = Data as ChoiceThingsWindowData;
            _windowManager.Open(WindowId.DESCRIPTION_THING,
                new DescriptionThingWindowData(id, objectId, windowData.SlotType, windowData.SlotId),
                new PathWindow { Id = Id, data = Data });
        }

        /// <summary>
        /// Looks up the item record by id and opens the set info for its hero set id.
        /// </summary>
        private void OnInfoClickHandler(int id, int objectId) {
            var itemRecord = _itemsMap.GetItemById(id);
            _windowManager.Open(WindowId.INFO_COMPLEMENT_WINDOW, new InfoComplectWindowData(itemRecord.heroSetId),
                new PathWindow { Id = Id, data = Data });
        }

        private void OnCraftClickHandler() {
            var windowData = Data as ChoiceThingsWindowData;
            if(windowData == null) {
                Logger.LogException(new NullReferenceException("ChoiceThingsWindowData is null"));
                return;
            }

            // SlotType None means the window lists items of every slot, so crafting goes to
            // combining components with no data; a concrete slot opens the craft window for that
            // slot type and slot id.
            if(windowData.SlotType == HeroSlotType.None) {
                _windowManager.Open(WindowId.COMBINING_COMPONENTS, null,
                    new PathWindow { Id = Id, data = Data });
            }else {
                _windowManager.Open(WindowId.CRAFT_WINDOW, new SelectCraftWindowData(windowData.SlotType, windowData.SlotId),
                    new PathWindow { Id = Id, data = Data });
            }
        }

        private void OnExtendClickHandler() {
            _actionManager.AddAction(new ActionExtendInventory(null));
        }

        /// <summary>
        /// Builds one row per inventory entry that has a level above zero, has a known item record
        /// and fits the window's slot, then sorts the rows. Example: with the window on one slot,
        /// an entry whose record names another slot is skipped, while with SlotType None every slot
        /// passes.
        /// </summary>
        private List<ChoiseThingItemEntity> ItemsList() {
            var result = new List<ChoiseThingItemEntity>();
            List<IdLevelObjectId> owned = _inventoryManager.Inventory;
            var windowData = Data as ChoiceThingsWindowData;
            foreach(IdLevelObjectId item in owned) {
                if(item.level == 0) {
                    continue;
                }
                ItemRecord itemRecord = _itemsMap.GetItemById(item.id);
                if(itemRecord == null) {
                    continue;
                }

                // Skips items of another slot unless the window was opened with SlotType None,
                // which accepts every slot.
                if(itemRecord.heroSlotType != windowData.SlotType && windowData.SlotType != HeroSlotType.None) {
                    continue;
                }

                result.Add(new ChoiseThingItemEntity {
                    Id = itemRecord.id,
                    ObjectId = item.objectId,
                    Title = _localizationManager.Get(itemRecord.name),
                    HeroLevel = _heroManager.Level,
                    RequirementLevel = GetHeroLevel(itemRecord.id, itemRecord.level),
                    InventoryLevel = item.level,
                    Valid = ValidHeroLevel(itemRecord.id, itemRecord.level),
                    IconSprite = _spriteManager.GetSprite(itemRecord.icon),
                    BackgroundSprite = _colorLevelItemConfigurator.GetInfo(item.level).sprite,
                    ShineColor = _colorLevelItemConfigurator.GetInfo(item.level).color,
                    DressedTitle = _localizationManager.Get("equiped"),
                    ShowDressedContainer = IsDressed(item.objectId, itemRecord.heroSlotType),
                    ShowIconsBackground = true,
                    Params = GetParamsForItem(itemRecord, item),
                    Icons = GetRunes(item)
                });
            }
            result.Sort(Comparison);
            return result;
        }

        /// <summary>
        /// Returns -1 when x belongs above y. Keys in order: dressed before not dressed, valid
        /// before invalid, then higher RequirementLevel, higher InventoryLevel and higher Id.
        /// Example: two undressed valid rows with requirements 10 and 5 give -1 for the 10 row, so
        /// it comes first. A null on either side counts as equal.
        /// </summary>
        private int Comparison(ChoiseThingItemEntity x, ChoiseThingItemEntity y) {
            if(x == null || y == null) {
                return 0;
            }

            if(x.ShowDressedContainer && !y.ShowDressedContainer) {
                return -1;
            }

            if(!x.ShowDressedContainer && y.ShowDressedContainer) {
                return 1;
            }

            // валидные выше не валидных
            if(x.Valid && !y.Valid) {
                return -1;
            }

            if(!x.Valid && y.Valid) {
                return 1;
            }

            if(x.RequirementLevel > y.RequirementLevel) {
                return -1;
            }

            if(x.RequirementLevel < y.RequirementLevel) {
                return 1;
            }

            // синглтоны по прочности ( максимально прокаченные выше)
            if(x.InventoryLevel > y.InventoryLevel) {
                return -1;
            }

            if(x.InventoryLevel < y.InventoryLevel) {
                return 1;
            }
            // сортируем по Id
            if(x.Id > y.Id) {
                return -1;
            }

            if(x.Id < y.Id) {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Builds one icon per cell that is not Closed for the entry's level, filling each with the
        /// composite item whose orderId matches the cell's zero-based position.
        /// </summary>
        private List<ChoiceThingIconEntity> GetRunes(IdLevelObjectId inventoryItem) {
            var result = new List<ChoiceThingIconEntity>();
            List<IdLevelCountOrderId> compositeRuneList = _inventoryManager.GetCompositeItems(inventoryItem.objectId);

            // The map is read by keys 1 to Count, so a gap in those keys throws
            // KeyNotFoundException.
            Dictionary<int, CellInfo> cellInfoMap = _cellLevel.GetCellsMapByLevel(inventoryItem.level);
            for(int i = 0; i < cellInfoMap.Count; i++) {
                var cellInfo = cellInfoMap[i + 1];
                if(cellInfo.state == CellState.Closed) {
                    continue;
                }

                // Example: for the cell with key 3 the composite item with orderId 2 is taken;
                // when none has that orderId, item is null.
                IdLevelCountOrderId item = compositeRuneList.FirstOrDefault(temp => {
                    return temp != null && temp.orderId.Equals(i);
                });
                // An empty cell looks up id and level -1, and a missing record leaves the icon
                // sprite null.
                ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(item != null ? item.id : -1, item != null ? item.level : -1);
                AsyncSprite IconSprite = itemRecord != null ? _spriteManager.GetSprite(itemRecord.icon) : null;
                // UnActive cells are still listed but marked locked; only Closed cells are left
                // out.
                bool Locked = cellInfo.state == CellState.UnActive;

                result.Add(new ChoiceThingIconEntity {
                    Id = cellInfo.id,
                    Level = item != null ? item.level : -1,
                    IconSprite = IconSprite,
                    Locked = Locked
                });
            }

            return result;
        }

        /// <summary>
        /// Returns four rows in fixed order: the required hero level with a check or cross icon,
        /// the number of Active cells, the entry's level, and the set name as a key with no text or
        /// icon.
        /// </summary>
        private List<ChoiseThingParamEntity> GetParamsForItem(ItemRecord itemRecord, IdLevelObjectId inventoryItem) {
            var result = new List<ChoiseThingParamEntity>();
            HeroSetRecord heroSetRecord = _heroSetsRecordMap.GetById(itemRecord.heroSetId);
            // Without a hero set record the last row gets an empty key.
            var key = heroSetRecord != null ? _localizationManager.Get(heroSetRecord.name) : string.Empty;


            int heroLvl = _heroManager.Level;
            int requiredLvl = GetHeroLevel(itemRecord.id, itemRecord.level);
            // Same test as ValidHeroLevel, so the icon agrees with the row's Valid flag; example:
            // hero level 12 against requirement 15 gives icon_cross.
            string iconId = heroLvl >= requiredLvl ? "icon_check" : "icon_cross";
            AsyncSprite iconSprite = _spriteManager.GetSprite(iconId);

            Dictionary<int, CellInfo> cellInfoMap = _cellLevel.GetCellsMapByLevel(inventoryItem.level);
            // Counts only Active cells, while GetRunes also shows UnActive ones as locked.
            var activeRunes = cellInfoMap.Where(x => x.Value.state == CellState.Active).ToList();

            result.Add(new ChoiseThingParamEntity(_localizationManager.Get("hero_lvl"), requiredLvl.ToString(), iconSprite));
            result.Add(new ChoiseThingParamEntity(_localizationManager.Get("hero_runes_quantity"), activeRunes.Count.ToString(), null));
            result.Add(new ChoiseThingParamEntity(_localizationManager.Get("max_rune_lvl"), inventoryItem.level.ToString(), null));
            result.Add(new ChoiseThingParamEntity(key));

            return result;
        }

        private bool ValidHeroLevel(int itemId, int itemlevel) {
            int requiredLvl = GetHeroLevel(itemId, itemlevel);
            return _heroManager.Level >= requiredLvl;
        }

        private int GetMaxRuneLevelLevel(int id, int level) {
            RequirementActorRecord requirementActorRecords = _requirementRecordMap.Get(GameObjectType.HeroItem,
                GameActionType.Undefined, id, 0, false);
            if(requirementActorRecords == null) {
                return 0;
            }

            RequirementItemRecord requirementItemRecord = requirementActorRecords.items.FirstOrDefault();
            if(requirementItemRecord != null) {
                return requirementItemRecord.value;
            }

            return 0;
        }

        /// <summary>
        /// Reads the requirement record for the hero item by id with action Undefined and returns
        /// the value of its first entry; with no record or no entry it returns 0, which any hero
        /// level of 0 or more meets.
        /// </summary>
        private int GetHeroLevel(int id, int level) {
            RequirementActorRecord requirementActorRecords = _requirementRecordMap.Get(GameObjectType.HeroItem,
                GameActionType.Undefined, id, 0, false);
            if(requirementActorRecords == null) {
                return 0;
            }

            RequirementItemRecord requirementItemRecord = requirementActorRecords.items.FirstOrDefault();
            if(requirementItemRecord != null) {
                return requirementItemRecord.value;
            }

            return 0;
        }
    }
}
