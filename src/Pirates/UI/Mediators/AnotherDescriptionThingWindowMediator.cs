/*
 * Builds a read-only description of one item, including its parameters, bonuses and rune slots,
 * for the description-thing view. ShowStart wraps the window data in an
 * AnotherDescriptionDataBuilder, injects it and passes the resulting entity to the view. GetData
 * looks up the item record and returns null when there is none. Otherwise it fills the entity from
 * GetParams, GetBonuses and GetRunes, which all read the item id, level and composite items from
 * the same builder. The cells map for the item level comes from CellLevelConfigurator in both
 * GetParams and GetRunes, and every action button on the entity and on each rune slot is switched
 * off.
 */
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class AnotherDescriptionThingWindowMediator : LocalizedWindowMediator<DescriptionThingWindowView>
    {
        [Inject] private ItemsMap _itemsMap;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        [Inject] private BuffRecordMap _buffRecordMap;
        [Inject] private CellLevelConfigurator _cellLevel;
        /// <summary>
        /// Used only to inject the per-show builder, so the builder's own [Inject] fields are
        /// filled before GetData reads from it.
        /// </summary>
        [Inject] private Injection.Injector _inject;
        [Inject] private HeroSetsRecordMap _heroSetsRecordMap;

        public AnotherDescriptionThingWindowMediator() : base() { }

        public override void ShowStart()
        {
            base.ShowStart();
            // A fresh builder is made on every show, so data from an earlier opening never leaks
            // into the next one; injection must come before GetData because the builder is queried
            // immediately.
            AnotherDescriptionDataBuilder builder = new AnotherDescriptionDataBuilder(this.Data as AnotherDescriptionThingWindowData);
            _inject.Inject(builder);
            Target.SetData(GetData(builder));
        }

        private DescriptionThingEntity GetData(AnotherDescriptionDataBuilder builder)
        {
            var itemRecord = _itemsMap.GetItemById(builder.ItemId);

            // No record for the id means nothing can be described, so null goes to the view
            // instead of an entity.
            if (itemRecord == null)
            {
                return null;
            }

            // The item level picks the background sprite; the same configurator later picks each
            // rune slot's background by the rune's own level.
            ColorLevelItemConfigurator.ColorInfo color = _colorLevelItemConfigurator.GetInfo(builder.Level);
            List<DescriptionThingParamEntity> bonuses = GetBonuses(builder);
            List<DescriptionThingRuneEntity> runes = GetRunes(builder);

            // Bonuses and runes are built first so their counts can drive BonusesEnable and
            // RunesEnable; an empty list hides its section.
            DescriptionThingEntity entity = new DescriptionThingEntity()
            {
                Id = builder.ItemId,
                Title = _localizationManager.Get(itemRecord.name),
                BreakButtonEnable = false,
                WearButtonEnable = false,
                RemoveButtonEnable = false,
                RunesEnable = runes.Count > 0,
                BonusesEnable = bonuses.Count > 0,
                BonusesTitleText = _localizationManager.Get("bonuses"),
                IconSprite = _spriteManager.GetSprite(itemRecord.icon),
                BackgroundSprite = color.sprite,
                WearButtonGrey = false,
                Params = GetParams(builder),
                Bonuses = bonuses,
                Runes = runes,
                InfoButtonEnable = false,
            };
            return entity;
        }
        private List<DescriptionThingParamEntity> GetParams(AnotherDescriptionDataBuilder builder)
        {
            List<DescriptionThingParamEntity> parameters = new List<DescriptionThingParamEntity>();

            // GetParams runs only after GetData has found the item record, so the lookup further
            // down returns a record. The check or cross icon reflects builder.ValidHeroLevel,
            // which is read after GetHeroLevel has been called.
            int heroLevel = builder.GetHeroLevel(builder.ItemId);
            string iconTitle = builder.ValidHeroLevel ? "icon_check" : "icon_cross";
            AsyncSprite icon = _spriteManager.GetSprite(iconTitle);
            parameters.Add(new DescriptionThingParamEntity()
            {
                Title = _localizationManager.Get("hero_lvl") + ":",
                Value = heroLevel.ToString(),
                IconSprite = icon
            });
            // Rune capacity is the number of cells at this item level whose state is Active;
            // Closed and UnActive cells are not counted.
            parameters.Add(new DescriptionThingParamEntity()
            {
                Title = _localizationManager.Get("runes_quantity") + ":",
                Value = _cellLevel.GetCellsMapByLevel(builder.Level).Values.Count(temp => temp.state == CellState.Active).ToString(),
                IconSprite = null
            });
            parameters.Add(new DescriptionThingParamEntity()
            {
                Title = _localizationManager.Get("max_rune_lvl") + ":",
                Value = builder.Level.ToString(),
                IconSprite = null
            });
            // The hero set row carries only a title. When the item has no set record, the title is
            // an empty string.
            var itemRecord = _itemsMap.GetItemById(builder.ItemId);
            var heroSetRecord = _heroSetsRecordMap.GetById(itemRecord.heroSetId);
            string heroSetName = heroSetRecord != null ? _localizationManager.Get(heroSetRecord.name) : string.Empty;
            parameters.Add(new DescriptionThingParamEntity()
            {
                Title = heroSetName,
                Value = string.Empty,
                IconSprite = null
            });
            return parameters;
        }

        private List<DescriptionThingParamEntity> GetBonuses(AnotherDescriptionDataBuilder builder)
        {
            List<DescriptionThingParamEntity> bonuses = new List<DescriptionThingParamEntity>();

            // Starts with the hero item's own buffs at the item level, then appends each socketed
            // composite item's buffs at that composite's level. Null entries in the composite list
            // are skipped.
            List<BuffRecord> buffs = new List<BuffRecord>(_buffRecordMap.GetBuffs(GameObjectType.HeroItem, builder.ItemId, builder.Level));
            foreach (IdLevelCountOrderId item in builder.GetCompositeItems(builder.ObjectId))
            {
                if (item != null)
                {
                    buffs.AddRange(_buffRecordMap.GetBuffs(GameObjectType.Item, item.id, item.level));
                }
            }

            foreach (BuffRecord buff in buffs)
            {
                // Values are shown as absolute numbers, with a percent sign for PERCENT and
                // MULT_PERCENT: a PERCENT buff of -15 shows as "15%", a flat buff of -15 as "15".
                bonuses.Add(new DescriptionThingParamEntity()
                {
                    Title = _localizationManager.Get(buff.name),
                    Value = (buff.valueType == BuffMathType.PERCENT
                            || buff.valueType == BuffMathType.MULT_PERCENT) ? (Math.Abs(buff.value) + "%") : (Math.Abs(buff.value).ToString()),
                    IconSprite = _spriteManager.GetSprite(buff.icon),
                });
            }

            return bonuses;
        }

        private List<DescriptionThingRuneEntity> GetRunes(AnotherDescriptionDataBuilder builder)
        {
            List<DescriptionThingRuneEntity> runes = new List<DescriptionThingRuneEntity>();

            // One rune entity is produced per cell in the level's map, whether or not a composite
            // item sits in it.
            List<IdLevelCountOrderId> items = builder.GetCompositeItems(builder.ObjectId);
            var cellsMap = _cellLevel.GetCellsMapByLevel(builder.Level);

            for (int i = 0; i < cellsMap.Count; i++)
            {
                // Cells are looked up by key i + 1, while slot ids and composite orderId are
                // matched against i. With three cells, keys 1, 2 and 3 map to slots 0, 1 and 2, so
                // a composite with orderId 1 is shown in the cell with key 2.
                CellInfo info = cellsMap[i + 1];

                // With no composite in the slot, the item lookup uses id -1 and the slot id
                // doubles as the entity id.
                var composite = items.FirstOrDefault(temp => temp != null && temp.orderId.Equals(i));
                bool isCompositeItem = composite != null;
                var itemRecord = _itemsMap.GetItemById(isCompositeItem ? composite.id : -1);
                int itemLevel = isCompositeItem ? composite.level : 0;
                int objectId = isCompositeItem ? composite.id : i;
                // An empty Active cell is titled "insert" and other empty cells "unavailable"; a
                // socketed item's name replaces either. The chosen key is localized afterwards.
                string title = (info.state == CellState.Active) ? "insert" : "unavailable";
                title = itemRecord != null ? itemRecord.name : title;
                string buttonText = string.Empty;
                Color color = Color.white;
                AsyncSprite sprite = (itemRecord != null) ? (_spriteManager.GetSprite(itemRecord.icon)) : _spriteManager.GetSprite("plus_runes");
                AsyncSprite background = _colorLevelItemConfigurator.GetInfo(isCompositeItem ? composite.level : 0).rectItemSprite;
                // Locked is taken from the original cell state, before an empty slot's state is
                // replaced below.
                bool locked = info.state == CellState.Closed || info.state == CellState.UnActive;
                title = _localizationManager.Get(title);

                // Active cells get "extract" or "encrust" in yellow. UnActive cells get the info
                // text in red on a gray square background. Closed cells keep an empty button text
                // and white.
                switch (info.state)
                {
                    case CellState.Active:
                        buttonText = _localizationManager.Get((isCompositeItem ? "extract" : "encrust"));
                        color = ColorConstants.LIGHT_YELLOW_TEXT;
                        break;
                    case CellState.UnActive:
                        buttonText = _localizationManager.Get(UIText.Info);
                        color = ColorConstants.RED_TEXT;
                        background = _spriteManager.GetSprite("object_back_sq_gray");
                        break;
                    default:
                        break;
                }

                // Empty slots are reported as Closed to the view. The change is made on the object
                // returned by Clone rather than on the entry read from the cells map.
                if (!isCompositeItem)
                {
                    info = info.Clone();
                    info.state = CellState.Closed;
                }

                // ButtonEnabled is always false here, so the slot's button text is displayed but
                // cannot be used from this window.
                runes.Add(new DescriptionThingRuneEntity()
                {
                    Id = objectId,
                    Level = itemLevel,
                    Title = title,
                    ButtonText = buttonText,
                    IconSprite = sprite,
                    BackgroundSprite = background,
                    TitleColor = color,
                    CellState = info.state,
                    Locked = locked,
                    HasRune = isCompositeItem,
                    SlotId = i,
                    ButtonEnabled = false
                });
            }

            return runes;
        }
    }
}
