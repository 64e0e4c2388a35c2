/*
 * Builds and drives a window that lists every item of one hero set and lets the player craft or
 * equip each piece. When shown, SetData reads the set id from the window data, turns each set item
 * into an InfoCompleventEntity through GetData and hands the list to the view. Each entry reflects
 * the highest level the player owns and whether that copy is dressed in the active preset. The
 * list is rebuilt on every inventory equipment change while the window is shown. Row button clicks
 * return through the view's OnButtonClick to Create or Use, depending on the entry's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Common.Utilities;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using Types;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class InfoComplementMediator : BaseWindowMediator<InfoCompleventView>
    {
        #region injects

        [Inject] private LocalizationManager _localizationManager;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private HeroInventoryManager _inventoryManager;
        [Inject] private HeroManager _heroManager;
        [Inject] private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        [Inject] private HeroSetsRecordMap _heroSetsRecordMap;
        [Inject] private ItemManager _itemManager;
        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private BuffRecordMap _buffRecordMap;
        [Inject] private CraftManager _craftManager;
        [Inject] private INotificationManager _notificationManager;

        #endregion

        #region method

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // Row button clicks reach this mediator only through the view's event; UnMediate
            // removes the same handler.
            Target.OnButtonClick += OnButtonClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.OnButtonClick -= OnButtonClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // This must run before SetData, because the view copies LevelToName into each row
            // while SetContent builds the rows.
            Target.LevelToName = _colorLevelItemConfigurator.LevelToNameLocalize();

            SetData();

            // The subscription lasts only from ShowStart to HideStart, so a hidden window does not
            // rebuild its list.
            _inventoryManager.OnEquipmentChange += OnEquipmentChange;
        }

        public override void HideStart()
        {
            base.HideStart();

            _inventoryManager.OnEquipmentChange -= OnEquipmentChange;
        }

        #endregion

        #region data 

        private void SetData()
        {
            // Data must be an InfoComplectWindowData; with any other type the cast yields null and
            // reading SetId throws.
            var data = this.Data as InfoComplectWindowData;
            var setRecord = _heroSetsRecordMap.GetById(data.SetId);
            Target.TitleLabel = _localizationManager.Get(setRecord.name);

            Target.SetContent(GetData(data));
        }

        private void OnEquipmentChange(int value, int slot)
        {
            // The slot and value arguments are ignored; the whole list is rebuilt from scratch.
            SetData();
        }

        #endregion

        #region help

        /// <summary>
        /// Returns one entry per item record of the set, in Compare order. Each entry shows the
        /// highest owned level of that item, or the set's own record when none is owned.
        /// </summary>
        private List<InfoCompleventEntity> GetData(InfoComplectWindowData data)
        {
            var result = new List<InfoCompleventEntity>();
            var itemsInSet = _itemsMap.GetBySetId(data.SetId, 1);
            
            // Orders rows by slot type ascending, then by id descending within a slot.
            itemsInSet.Sort(Compare);
            
            foreach (var item in itemsInSet)
            {
                var inventoryItem = _inventoryManager.GetInventoryItems(item.id);
                var hasInventory = inventoryItem.Count > 0;

                // Example: owned copies at levels 2, 5 and 3 give the level 5 record, so title,
                // icon, background and bonuses all describe level 5.
                var inventoryMaxItem = hasInventory ?
                    _itemsMap.GetItemByIdAndLevel(item.id, GetMaxInventoryLevel(inventoryItem)) : item;

                // Not owned gives CREATE. Owned and the top-level copy worn in the active preset
                // gives DRESSED. Owned but not worn gives USE.
                var dressedItem = IsDressed(inventoryMaxItem, item.heroSlotType);
                var state = hasInventory ?
                    (dressedItem ? InfoComplementState.DRESSED : InfoComplementState.USE) : InfoComplementState.CREATE;
                
                // The button shows for CREATE and USE. It is grayed for USE when Valid fails, such
                // as a hero level below the item's requirement. Only DRESSED rows show the
                // equipped marker.
                result.Add(new InfoCompleventEntity()
                {
                    Id = inventoryMaxItem.id,
                    Level = inventoryMaxItem.level,
                    SetId = data.SetId,
                    State = state,
                    Title = _localizationManager.Get(inventoryMaxItem.name),
                    Description = _localizationManager.Get(inventoryMaxItem.description),
                    IconSprite = _spriteManager.GetSprite(inventoryMaxItem.icon),
                    BackgroundSprite = _colorLevelItemConfigurator.GetInfo(inventoryMaxItem.level).sprite,
                    ButtonText = state == InfoComplementState.CREATE ? _localizationManager.Get(UIText.BubbleCreate) : _localizationManager.Get("equip"),
                    DressedContainerText = _localizationManager.Get("equiped"),
                    ButtonEnable = state == InfoComplementState.CREATE || 
                                                    (state == InfoComplementState.USE),
                    ButtonGrayscale = state == InfoComplementState.USE && !Valid(inventoryMaxItem.id, inventoryMaxItem.level),
                    DressedContainerEnable = state == InfoComplementState.DRESSED,
                    FirstTableTitle = _localizationManager.Get("bonuses"),
                    SecondTableTitle = _localizationManager.Get(UIText.ArtifactLvl),
                    Bonuses = GetBonuses(inventoryMaxItem)
                });
            }

            return result;
        }

        /// <summary>
        /// Groups the item's buffs by buffId into one bonus entity each, in first-seen order. Each
        /// entity's Values map gameObjectParam to a display string.
        /// </summary>
        private List<InfoComplementBonusEntity> GetBonuses(ItemRecord item)
        {
            var dict = new Dictionary<int, InfoComplementBonusEntity>();
            var result = _buffRecordMap.GetBuffs(GameObjectType.HeroItem, item.id, false);
            foreach (var value in result)
            {
                if (!dict.ContainsKey(value.buffId))
                {
                    var entity = new InfoComplementBonusEntity()
                    {
                        Title = _localizationManager.Get(value.name),
                        Values = new Dictionary<int, string>()
                    };
                    dict.Add(value.buffId, entity);
                }

                InfoComplementBonusEntity bonus;
                // The entry was added just above, so the lookup finds it and the logging branch is
                // not reached.
                if (!dict.TryGetValue(value.buffId, out bonus))
                {
                    Logger.LogException(new NullReferenceException("no buff for buffId" + value.buffId));
                    continue;
                }
                
                // Example: a value of -15 with PERCENT type becomes "15%". Other math types get no
                // unit, so 3 becomes "3".
                var unit = value.valueType == BuffMathType.PERCENT || 
                                 value.valueType == BuffMathType.MULT_PERCENT ? "%" : string.Empty;
                // When a buff repeats the same gameObjectParam, the first value seen is kept and
                // later ones are dropped.
                if (!bonus.Values.ContainsKey(value.gameObjectParam))
                {
                    bonus.Values.Add(value.gameObjectParam, Math.Abs(value.value) + unit);
                }
            }

            return dict.Values.ToList();
        }

        /// <summary>
        /// True only when a copy at exactly this id and level is in the inventory, that record is
        /// not dressed in the active preset, and the hero meets the item's level requirement.
        /// </summary>
        private bool Valid(int id, int level)
        {
            var inventoryMaxItem = _itemsMap.GetItemByIdAndLevel(id, level);
            var inventoryItem = _inventoryManager.GetInventoryItems(inventoryMaxItem.id, inventoryMaxItem.level);
            var dressedItem = IsDressed(inventoryMaxItem, inventoryMaxItem.heroSlotType);

            if (inventoryItem.Count <= 0)
            {
                return false;
            }

            if (dressedItem)
            {
                return false;
            }

            return ValidHeroLevel(id);
        }

        /// <summary>
        /// Starts from 0, so an empty list yields 0. GetData only calls it when at least one copy
        /// exists.
        /// </summary>
        private int GetMaxInventoryLevel(List<IdLevelObjectId> list)
        {
            var maxLevel = 0;
            foreach (var item in list)
            {
                if (item.level > maxLevel)
                {
                    maxLevel = item.level;
                }
            }
            return maxLevel;
        }

        /// <summary>
        /// Checks only the objects dressed in the given slot type for the active preset. The object
        /// must match the record's id and level, so a different level of the same item does not
        /// count.
        /// </summary>
        private bool IsDressed(ItemRecord itemRecord, HeroSlotType heroSlotType)
        {
            var dressedObjectIds = _inventoryManager.GetDressedObjectIds(heroSlotType, _heroManager.ActivePreset);
            foreach (var objectId in dressedObjectIds)
            {
                var item = _inventoryManager.GetInventoryItem(objectId);
                if (item.id == itemRecord.id && item.level == itemRecord.level)
                {
                    return true;
                }
            }
            return false;
        }

        private bool ValidHeroLevel(int id)
        {
            var heroLevel = _heroManager.Level;
            var itemHeroLevel = GetHeroLevel(id);

            return heroLevel >= itemHeroLevel;
        }

        /// <summary>
        /// Reads the Hero requirement from the item's requirement record. A missing record or
        /// missing Hero entry gives 0, so the item passes ValidHeroLevel for any non-negative hero
        /// level.
        /// </summary>
        private int GetHeroLevel(int id)
        {
            var requirementByItem = _requirementRecordMap.Get(GameObjectType.HeroItem, 
                GameActionType.Undefined, id, 0, false);
            if (requirementByItem == null)
            {
                return 0;
            }

            var requirementItem = requirementByItem.GetFirst(RequirementType.Hero);
            if (requirementItem != null)
            {
                return requirementItem.value;
            }

            return 0;
        }
        
        #endregion

        #region buttons handler

        /// <summary>
        /// DRESSED entries fall through both checks, so clicking them does nothing.
        /// </summary>
        private void OnButtonClick(InfoCompleventEntity data)
        {
            if (data == null)
            {
                return;
            }

            if (data.State == InfoComplementState.CREATE)
            {
                Create(data.Id);
            }

            if (data.State == InfoComplementState.USE)
            {
                Use(data.Id, data.Level);
            }
        }

        /// <summary>
        /// Opens the craft window with this item's craft info. It passes this window's Id and Data
        /// as a PathWindow.
        /// </summary>
        private void Create(int id)
        {
            var data = _craftManager.GetCraftInfo(id);
            _windowManager.Open(WindowId.THING_CRAFT_WINDOW, new ThingCraftWindowData()
            {
                Data = data
            }, new PathWindow() { Id = Id, data = Data });
        }

        /// <summary>
        /// Repeats the Valid checks on current inventory state. A missing copy or an already
        /// dressed copy is only logged; a low hero level shows a localized error notification.
        /// </summary>
        private void Use(int id, int level)
        {
            var inventoryMaxItem = _itemsMap.GetItemByIdAndLevel(id, level);
            var inventoryItems = _inventoryManager.GetInventoryItems(inventoryMaxItem.id, inventoryMaxItem.level);
            var isDressed = IsDressed(inventoryMaxItem, inventoryMaxItem.heroSlotType);

            if (inventoryItems.Count <= 0)
            {
                Logger.LogException(new NullReferenceException("this item is not in inventory!!!"));
                return;
            }

            if (isDressed)
            {
                Logger.LogException(new NullReferenceException("this item is already in hero equipment!!!"));
                return;
            }

            if (!ValidHeroLevel(id))
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_helo_lvl"));
                return;
            }

            // Puts the first inventory copy at this level into the slot that the inventory manager
            // reports as available for the item's slot type, in the active preset.
            var slot = _inventoryManager.GetAvaliableSlotId(inventoryMaxItem.heroSlotType);
            var itemToEquip = inventoryItems.FirstOrDefault();
            
            _inventoryManager.AddItemToPreset(slot, _heroManager.ActivePreset, itemToEquip.objectId);
        }
        #endregion

        /// <summary>
        /// Null records compare equal. Example: slot types 1 and 2 put the slot 1 item first;
        /// within one slot, id 7 sorts before id 5.
        /// </summary>
        private int Compare(ItemRecord x, ItemRecord y)
        {
            if (x == null || y == null)
            {
                return 0;
            }

            if (x.heroSlotType > y.heroSlotType)
            {
                return 1;
            }
            if (x.heroSlotType < y.heroSlotType)
            {
                return -1;
            }
            if (x.id > y.id)
            {
                return -1;
            }
            if (x.id < y.id)
            {
                return 1;
            }
            return 0;
        }
    }
}
