/*
 * Drives the item description window. It reads the item id, slot type, slot id and inventory
 * object id from the window data, builds a DescriptionThingEntity from record maps and the hero
 * inventory, and hands it to the view. The entity holds the title, buttons, parameter rows, bonus
 * rows and rune cells. View button events are hooked in Mediate and unhooked in UnMediate. The
 * inventory's equipment-change event is hooked only between ShowStart and HideStart, and any
 * equipment change rebuilds the whole entity. Wear and remove change the active preset, close this
 * window and open the hero window; rune cell clicks branch by cell state into extract, insert,
 * info or a locked-slot error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Data;

using Injection;

using MVC;

using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

using Records;
using Records.Initialization;
using Types;
using UnityEngine;
using Utilities;
using Managers;

namespace Pirates.UI.Mediators
{
    public class DescriptionThingWindowMediator : LocalizedWindowMediator<DescriptionThingWindowView>
    {
        #region Injections
        [Inject] private HeroInventoryManager _inventoryManager;
        [Inject] private HeroManager _heroManager;

        [Inject] private ItemsMap _itemsMap;
        [Inject] private ItemManager _itemManager;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private INotificationManager _notificationManager;

        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private HeroSlotsRecordMap _heroSlotsRecordMap;
        [Inject] private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        [Inject] private BuffRecordMap _buffRecordMap;
        [Inject] private CellLevelConfigurator _cellLevel;
        [Inject] private HeroInventoryManager _heroInventoryManager;
        [Inject] private HeroSetsRecordMap _heroSetsRecordMap;
        #endregion

        public DescriptionThingWindowMediator() : base() { }

        #region overrides
        public override void Mediate(object value)
        {
            base.Mediate(value);

            // View events stay bound for the whole mediation, independent of whether the window is
            // showing.
            Target.OnInfoClick += OnInfoClickHandler;
            Target.OnBreakClick += OnBreakClickHandler;
            Target.OnWearClick += OnWearClickHandler;
            Target.OnRemoveClick += OnRemoveClickHandler;

            Target.OnRuneClick += OnRuneClickHandler;
            Target.OnRuneInfoClick += OnRuneInfoClickHandler;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.OnInfoClick -= OnInfoClickHandler;
            Target.OnBreakClick -= OnBreakClickHandler;
            Target.OnWearClick -= OnWearClickHandler;
            Target.OnRemoveClick -= OnRemoveClickHandler;

            Target.OnRuneClick -= OnRuneClickHandler;
            Target.OnRuneInfoClick -= OnRuneInfoClickHandler;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            // Subscribed per show so that equipment changes while visible call SetData again;
            // HideStart removes the handler.
            _inventoryManager.OnEquipmentChange += OnEquipmentChange;
            // The window title comes from the slot type's record name, not from the item's name.
            Target.TitleLabel = _localizationManager.Get(_heroSlotsRecordMap.NameByType(SlotType));
            SetData();
        }

        private void SetData()
        {
            Target.SetData(GetData());
        }

        public override void HideStart()
        {
            base.HideStart();
            _inventoryManager.OnEquipmentChange -= OnEquipmentChange;
        }
        #endregion

        #region properties
        /// <summary>
        /// Each of these accessors casts Data to DescriptionThingWindowData on every read, so they
        /// follow whatever data the window currently holds.
        /// </summary>
        private int ItemId
        {
            get
            {
                var temp = Data as DescriptionThingWindowData;
                return temp.Id;
            }
        }

        private HeroSlotType SlotType
        {
            get
            {
                var temp = Data as DescriptionThingWindowData;
                return temp.HeroSlotType;
            }
        }

        private int SlotId
        {
            get
            {
                var temp = Data as DescriptionThingWindowData;
                return temp.HeroSlotId;
            }
        }

        private int ObjectId
        {
            get
            {
                var temp = Data as DescriptionThingWindowData;
                return temp.ObjectId;
            }
        }

        /// <summary>
        /// A view-only item (ObjectId of -1) reports level 0; otherwise the level comes from the
        /// inventory item.
        /// </summary>
        private int Level
        {
            get
            {
                if(!InventoryObject)
                {
                    return 0;
                }
                var temp = _inventoryManager.GetInventoryItem(ObjectId);
                return temp.level;
            }
        }

        /// <summary>
        /// Re-queries the dressed ids for this slot type in the active preset on every read.
        /// </summary>
        private bool IsDressed
        {
            get { return DressedObjectIds.Contains(ObjectId); }
        }

        private bool InventoryObject
        {
            get { return ObjectId != -1; }
        }

        private List<int> DressedObjectIds
        {
            get { return _inventoryManager.GetDressedObjectIds(SlotType, _heroManager.ActivePreset); }
        }

        /// <summary>
        /// The slot the object occupies in the active preset; removal uses this rather than SlotId
        /// from the window data.
        /// </summary>
        private int DressedSlotId
        {
            get { return _inventoryManager.GetDressedSlotId(ObjectId, SlotType, _heroManager.ActivePreset); }
        }

        /// <summary>
        /// Compares the hero's level with GetHeroLevel; when no requirement is found the need is 0,
        /// so the check passes.
        /// </summary>
        private bool ValidHeroLevel
        {
            get
            {
                var curHeroLevel = _heroManager.Level;
                var needHeroLevel = GetHeroLevel(ItemId);
                return curHeroLevel >= needHeroLevel;
            }
        }
        #endregion

        #region handlers
        /// <summary>
        /// Both arguments are ignored: any equipment change rebuilds and resends the full entity.
        /// </summary>
        private void OnEquipmentChange(int value, int slot)
        {
            SetData();
        }

        /// <summary>
        /// Opens the set info window for the item's hero set, passing a PathWindow with this
        /// window's id and data; does nothing if the item id has no record.
        /// </summary>
        private void OnInfoClickHandler()
        {
            var item = _itemsMap.GetItemById(ItemId);
            if(item == null)
            {
                return;
            }

            _windowManager.Open(WindowId.INFO_COMPLEMENT_WINDOW, new InfoComplectWindowData(item.heroSetId), new PathWindow() { Id = Id, data = Data });
        }

        private void OnBreakClickHandler()
        {
            Log.Info(Channel.DescriptionThing, "[OnBreakClickHandler]");

            // Unlike ProcessExtractRune, this data carries no RuneItem.
            var data = new BuyAndUseObjectData()
            {
                ResourceID = -1,
                ActionType = ItemActionType.ExtractRune,
                Title = "rune_extract_up",
                State = ViewState.None,
                SortType = SortType.RuneSort,
            };

            _windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, this);
        }

        private void OnWearClickHandler()
        {
            // The guards run in order: not in inventory, already dressed, hero level too low. Only
            // the last one notifies the player; the first two only log.
            if(!InventoryObject)
            {
                Log.Warning(Channel.DescriptionThing, "this item is not in inventory!!!");
                return;
            }

            if(IsDressed)
            {
                Log.Warning(Channel.DescriptionThing, "this item is already in hero equipment!!!");
                return;
            }

            if(!ValidHeroLevel)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_helo_lvl"));
                Log.Warning(Channel.DescriptionThing, "hero level is not valid!!!");
                return;
            }

            // Dresses into SlotId from the window data, then closes this window and opens the hero
            // window.
            _inventoryManager.AddItemToPreset(SlotId, _heroManager.ActivePreset, ObjectId);
            Close(true);
            _windowManager.Open(WindowId.HERO_WINDOW, null);
        }

        private void OnRemoveClickHandler()
        {
            if(!InventoryObject)
            {
                Log.Warning(Channel.DescriptionThing, "this item is not in inventory!!!");
                return;
            }

            if(!IsDressed)
            {
                Log.Warning(Channel.DescriptionThing, "no such item in hero equipment!!!");
                return;
            }

            // Unsubscribed before removal so an equipment-change notification from the removal
            // cannot call SetData on a window that closes right after.
            _inventoryManager.OnEquipmentChange -= OnEquipmentChange;
            _inventoryManager.RemoveItemFromPreset(DressedSlotId, _heroManager.ActivePreset, ObjectId);

            Close(true);
            _windowManager.Open(WindowId.HERO_WINDOW, null);
        }

        /// <summary>
        /// Active cells extract an inserted rune or open rune selection for an empty one; every
        /// other cell state shows the slot-unavailable error.
        /// </summary>
        private void OnRuneClickHandler(DescriptionThingRuneEntity rune)
        {
            if(rune.CellState == CellState.Active)
            {
                if(rune.HasRune)
                {
                    ProcessExtractRune(rune);
                }
                else
                {
                    ProcessInsertRune(rune);
                }
            }
            else
            {
                ProcessLockedRune(rune);
            }
        }

        /// <summary>
        /// The icon button on an active cell shows rune info when filled and rune selection when
        /// empty; on non-active cells it does nothing.
        /// </summary>
        private void OnRuneInfoClickHandler(DescriptionThingRuneEntity rune)
        {
            if(rune.CellState == CellState.Active && !rune.HasRune)
            {
                ProcessInsertRune(rune);
            }
            else if(rune.CellState == CellState.Active && rune.HasRune)
            {
                ProcessShowRuneInfo(rune);
            }
        }

        private void ProcessShowRuneInfo(DescriptionThingRuneEntity rune)
        {
            var data = new RuneInfoPopupData();
            data.Title = "runes";
            data.ItemRecord = _itemsMap.GetItemByIdAndLevel(rune.Id, rune.Level);
            data.ObjectId = ObjectId;
            data.SlotId = rune.SlotId;

            // The quantity shown is the count for the matching rune id in the user's storage list,
            // or 0 when no entry matches.
            var userRunes = _itemManager.UserStorage.GetItemsLevelByType(7);
            var runeUser = userRunes.FirstOrDefault(temp => temp.id == rune.Id);
            var count = runeUser != null ? runeUser.count : 0;
            data.Quntity = TextsUtilites.GetCountableText(count);

            _windowManager.Open(WindowId.RUNE_INFO_POPUP, data);
        }

        private void ProcessExtractRune(DescriptionThingRuneEntity rune)
        {
            var data = new BuyAndUseObjectData();
            data.ResourceID = -1;
            data.ActionType = ItemActionType.ExtractRune;
            data.Title = "rune_extract_up";
            data.State = ViewState.None;
            data.SortType = SortType.RuneSort;
            // The rune level is read from the inventory's composite item, not from the cell
            // entity's Level.
            var itemRune = _heroInventoryManager.GetCompositeItem(ObjectId, rune.Id);
            data.RuneItem = new RuneItem(ObjectId, rune.Id, rune.SlotId, itemRune.level);
            _windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, this);
        }

        private void ProcessInsertRune(DescriptionThingRuneEntity rune)
        {
            // Passes the cell's slot index and this object id so the selection window knows where
            // to insert.
            _windowManager.Open(true, WindowId.SELECT_RUNE, new SelectRuneWindowWindowData(rune.SlotId, ObjectId));
        }

        private void ProcessLockedRune(DescriptionThingRuneEntity rune)
        {
            _notificationManager.NotifyError(_localizationManager.Get("rune_slot_unavailable"));
        }
        #endregion

        #region getters
        /// <summary>
        /// Returns null when the item id has no record. Bonuses and Runes are computed once here so
        /// their counts also drive the plate flags.
        /// </summary>
        private DescriptionThingEntity GetData()
        {
            var item = _itemsMap.GetItemById(ItemId);
            if(item == null)
            {
                return null;
            }
            // Background colour info is keyed by the item level, which is 0 for a view-only item.
            var colorInfo = _colorLevelItemConfigurator.GetInfo(Level);
            var objects = Bonuses;
            var runes = Runes;

            // Wear shows only for an inventory item not yet dressed and remove only for a dressed
            // one; the wear button is greyed when the hero level is too low.
            var data = new DescriptionThingEntity()
            {
                Id = ItemId,
                Title = _localizationManager.Get(item.name),
                BreakButtonEnable = false,
                WearButtonEnable = InventoryObject && !IsDressed,
                RemoveButtonEnable = InventoryObject && IsDressed,
                    
                RunesEnable = runes.Count > 0,
                BonusesEnable = objects.Count > 0,

                BreakButtonText = _localizationManager.Get(("brake")),
                WearButtonText = _localizationManager.Get(("equip")),
                RemoveButtonText = _localizationManager.Get(UIText.Remove),
                BonusesTitleText = _localizationManager.Get(("bonuses")),

                IconSprite = _spriteManager.GetSprite(item.icon),
                BackgroundSprite = colorInfo.sprite,

                WearButtonGrey = !ValidHeroLevel,

                Params = Params,
                Bonuses = objects,
                Runes = runes,
                
                InfoButtonEnable = true,
            };

            return data;
        }

        /// <summary>
        /// Builds four rows in fixed order: required hero level with a check or cross icon, active
        /// rune cells at the current item level, maximum rune level (the item level), and the hero
        /// set name. The set row has an empty title when the set id has no record. Example: item
        /// level 3 whose cell map has two Active cells gives values "2" and "3".
        /// </summary>
        private List<DescriptionThingParamEntity> Params
        {
            get
            {
                var result = new List<DescriptionThingParamEntity>();

                var reqLevel = GetHeroLevel(ItemId);
                var iconParam = !ValidHeroLevel ? "icon_cross" : "icon_check";
                result.Add(new DescriptionThingParamEntity() { Title = _localizationManager.Get("hero_lvl"), Value = reqLevel.ToString(), IconSprite = _spriteManager.GetSprite(iconParam) });

                var curLevel = Level;
                result.Add(new DescriptionThingParamEntity() { Title = _localizationManager.Get("runes_quantity") + ":",
                    Value = _cellLevel.GetCellsMapByLevel(curLevel).Values
                        .Count(temp => temp.state == CellState.Active).ToString(),
                    IconSprite = null});
                result.Add(new DescriptionThingParamEntity() { Title = _localizationManager.Get("max_rune_lvl") + ":", Value = curLevel.ToString(), IconSprite = null });

                var item = _itemsMap.GetItemById(ItemId);
                var heroSet = _heroSetsRecordMap.GetById(item.heroSetId);
                var titleSet = heroSet != null ? _localizationManager.Get(heroSet.name) : string.Empty;
                result.Add(new DescriptionThingParamEntity() { Title = titleSet, Value = string.Empty, IconSprite = null });

                return result;
            }
        }

        /// <summary>
        /// Builds one row per item buff at the current level, with a percent sign for PERCENT and
        /// MULT_PERCENT. Each value is the absolute item buff value plus the value of the first
        /// rune buff with the same buffId, if any. Example: item buff -5 PERCENT and a rune buff of
        /// 3 for that buffId give "8%". Rune buffs with no matching item buff produce no row.
        /// </summary>
        private List<DescriptionThingParamEntity> Bonuses
        {
            get
            {
                var result = new List<DescriptionThingParamEntity>();
                var itemBuffList = new List<BuffRecord>(_buffRecordMap.GetBuffs(GameObjectType.HeroItem, ItemId, Level));
                var setBuffList = new List<BuffRecord>();

                // Collects the buffs of every rune inserted into this object, each at that rune's
                // own level.
                var runes = _inventoryManager.GetCompositeItems(ObjectId);
                foreach(var rune in runes)
                {
                    setBuffList.AddRange(_buffRecordMap.GetBuffs(GameObjectType.Item, rune.id, rune.level));
                }

                foreach(var buffActorRecord in itemBuffList)
                {
                    var value = Math.Abs(buffActorRecord.value);
                    var strValue = buffActorRecord.valueType == BuffMathType.PERCENT ||
                        buffActorRecord.valueType == BuffMathType.MULT_PERCENT ? "%" : string.Empty;

                    var subBuff = setBuffList.FirstOrDefault(x => x.buffId == buffActorRecord.buffId);
                    if(subBuff != null)
                    {
                        value += subBuff.value;
                    }

                    result.Add(new DescriptionThingParamEntity()
                    {
                        Title = _localizationManager.Get(buffActorRecord.name),
                        Value = value + strValue,
                        IconSprite = _spriteManager.GetSprite(buffActorRecord.icon),
                    });

                }
                return result;
            }
        }

        /// <summary>
        /// Produces one entity per cell of the level's cell map. The map is read with keys 1
        /// through Count, while rune orderId and SlotId use the zero-based index, so cell key i + 1
        /// pairs with the rune whose orderId is i.
        /// </summary>
        private List<DescriptionThingRuneEntity> Runes
        {
            get
            {
                var result = new List<DescriptionThingRuneEntity>();

                var runes = _inventoryManager.GetCompositeItems(ObjectId);
                var map = _cellLevel.GetCellsMapByLevel(Level);
                for(var i = 0; i < map.Count; i++)
                {
                    var cell = map[i + 1];

                    var rune = runes.FirstOrDefault(temp => temp != null && temp.orderId.Equals(i));
                    var hasRune = !ReferenceEquals(rune, null);
                    var runeItem = _itemsMap.GetItemByIdAndLevel(hasRune ? rune.id : -1, hasRune ? rune.level : 0);

                    var runeLevel = (hasRune ? rune.level : 0);
                    // An empty cell uses its slot index as Id.
                    var runeId = hasRune ? rune.id : i;
                    // Title key: the rune item name when one is found, else insert for an active
                    // cell or unavailable otherwise; the key is then localized.
                    var nameId = cell.state == CellState.Active ? "insert" : ("unavailable");
                    nameId = runeItem != null ? runeItem.name : nameId;
                    // Holds the button label text; it stays empty for cell states other than
                    // Active and UnActive.
                    var buttonTextColor = string.Empty;
                    var titleColor = Color.white;
                    var runeSprite = runeItem != null ? _spriteManager.GetSprite(runeItem.icon) : null;
                    var backgroundSprite = _colorLevelItemConfigurator.GetInfo(hasRune ? rune.level : 0).rectItemSprite;
                    var isLocked = cell.state == CellState.Closed || cell.state == CellState.UnActive;
                    //titel
                    nameId = _localizationManager.Get(nameId);
                    // Closed cells match no case and keep the empty label, white title and
                    // level-based background; the view hides Closed cells entirely.
                    switch(cell.state)
                    {
                        case CellState.Active:
                            buttonTextColor = _localizationManager.Get((hasRune ? "extract" : "encrust"));
                            titleColor = ColorConstants.LIGHT_YELLOW_TEXT;
                            break;
                        case CellState.UnActive:
                            buttonTextColor =  _localizationManager.Get(UIText.Info);
                            titleColor = ColorConstants.RED_TEXT;
                            backgroundSprite = _spriteManager.GetSprite("object_back_sq_gray");
                            break;
                    }

                    result.Add(new DescriptionThingRuneEntity()
                    {
                        Id = runeId,
                        Level = runeLevel,
                        Title = nameId,
                        ButtonText = buttonTextColor,
                        IconSprite = runeSprite,
                        BackgroundSprite = backgroundSprite,
                        TitleColor = titleColor,
                        CellState = cell.state,
                        Locked = isLocked,
                        HasRune = hasRune,
                        SlotId = i,
                        ButtonEnabled = true
                    });

                }

                return result;
            }
        }

        /// <summary>
        /// Looks up the requirement record for this hero item at the current item Level, not a
        /// level passed in. Returns the first Hero requirement value, or 0 when the record or that
        /// requirement is missing.
        /// </summary>
        private int GetHeroLevel(int id)
        {
            var reqRecord = _requirementRecordMap.Get(GameObjectType.HeroItem, GameActionType.Undefined, id, Level);
            if(reqRecord == null)
            {
                return 0;
            }
            var heroReq = reqRecord.GetFirst(RequirementType.Hero);
            if(heroReq != null)
            {
                return heroReq.value;
            }

            return 0;
        }
        #endregion
    }
}
