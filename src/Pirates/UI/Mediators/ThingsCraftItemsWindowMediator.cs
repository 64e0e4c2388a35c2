/*
 * Builds and refreshes the material-selection panel of the craft window. WindowEntity reads the
 * window data (selected item id and level, craft requirements), the player's storage and the
 * sprite services, and produces one main item plus a row of six material slots. ShowStart sets the
 * localized titles and pushes that model to the view. Mediate subscribes OnItemClick, which writes
 * the clicked level back into the window data and rebuilds the model. Every accessor casts Data,
 * so Data must be a ThingCraftItemsWindowData.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Pirates.Managers;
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

namespace Pirates.UI.Mediators
{
    public partial class ThingsCraftItemsWindowMediator : Pirates.Managers.BaseWindowMediator<ThingsCraftItemsWindowView>
    {
        #region Dependencies

        [Injection.Inject] private LocalizationManager _localizationManager;
        [Injection.Inject] private ISpriteManager _spriteManager;
        [Injection.Inject] private ItemsMap _itemsMap;
        [Injection.Inject] private ItemManager _itemManager;
        [Injection.Inject] private HeroManager _heroManager;
        [Injection.Inject] private HeroInventoryManager _inventoryManager;
        [Injection.Inject] private CraftManager _craftManager;

        #endregion

        #region Properties

        private List<ItemLevelCount> _selectedMaterials;

        private int _selectedSlot;

        private List<ValidationResult> _requirements;

        /// <summary>
        /// Reads the window data on each access, so a level written by OnItemClick is seen by the
        /// next WindowEntity build.
        /// </summary>
        private int SelectedId
        {
            get { return ((ThingCraftItemsWindowData) Data).SelectedId; }
        }

        private int SelectedLevel
        {
            get { return ((ThingCraftItemsWindowData) Data).SelectedLevel; }
        }

        /// <summary>
        /// Falls back to a new empty list when the window data carries no CraftItemInfo, so
        /// WindowEntity then shows only the six empty placeholder slots.
        /// </summary>
        private List<RequirementItemInfo> Requirements
        {
            get
            {
                if (CraftItemInfo != null)
                {
                    return CraftItemInfo.RequirementInfos;
                }

                return new List<RequirementItemInfo>();
            }
        }

        private CraftItemInfo CraftItemInfo
        {
            get { return ((ThingCraftItemsWindowData) Data).Data; }
        }

        [Injection.Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        #endregion

        #region Mediator

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // Reset on every mediation, before the Target check, so the list exists even when the
            // view is missing.
            _selectedMaterials = new List<ItemLevelCount>();

            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());

                return;
            }

            // Paired with the unsubscribe in UnMediate; within this class, OnItemClick is the only
            // place that changes the selected level.
            Target.OnItemClick += OnItemClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());

                return;
            }

            Target.OnItemClick -= OnItemClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localizationManager.Get(UIText.Craft);
            Target.SelectTitleLabel = _localizationManager.Get("craft_mat_help1");
            Target.SelectDescriptionLabel = _localizationManager.Get("craft_mat_help2");

            Target.SetData(WindowEntity);
        }

        public override void HideEnd()
        {
            base.HideEnd();
        }

        #endregion

        #region Conf

        /// <summary>
        /// Each read builds a new entity from the current storage counts instead of caching one.
        /// </summary>
        private ThingsCraftItemsWindowEntity WindowEntity
        {
            get
            {
                var model = new ThingsCraftItemsWindowEntity();
                // The main item's icon comes from the item record, while the material slots below
                // use the Icon already held on each requirement.
                var itemRecord = _itemsMap.GetItemById(SelectedId);
                var userStorageItem = _itemManager.UserStorage.GetItemLevelValue(SelectedId);
                var index = 0;
                var maxItems = 6;

                // Non-interactable header that shows the selected item at the selected level, with
                // the stored count for that level.
                model.mainItem = new ThingsCraftItemEntity
                {
                    Id = SelectedId,
                    Level = SelectedLevel,
                    Count = userStorageItem.GetValue(SelectedLevel).ToString(),
                    Icon = _spriteManager.GetSprite(itemRecord.icon),
                    Back = _colorLevelItemConfigurator.GetInfo(SelectedLevel).sprite,
                    IconEnable = true,
                    BackEnable = true,
                    EmtyMaterialEnable = false,
                    Interactable = false
                };

                model.items = new List<ThingsCraftItemEntity>();

                // Only item requirements for the selected item id add slots; other requirement
                // types and other items are skipped.
                foreach (var item in Requirements)
                {
                    if (item.Type != RequirementType.Item)
                    {
                        continue;
                    }

                    if (item.Id != SelectedId)
                    {
                        continue;
                    }

                    userStorageItem = _itemManager.UserStorage.GetItemLevelValue(item.Id);

                    // Scans levels 6 down to 1, so higher levels come first. Example: storage
                    // holds level 5 x2 and level 2 x7, giving slots (level 5, "2") and (level 2,
                    // "7"), and index ends at 2.
                    for (var i = maxItems; i > 0; i--)
                    {
                        // Levels that are missing from storage or have a count of zero or less get
                        // no slot.
                        if (!userStorageItem.ContainsKey(i) || userStorageItem.GetValue(i) <= 0)
                        {
                            continue;
                        }

                        model.items.Add(new ThingsCraftItemEntity
                        {
                            Id = item.Id,
                            Level = i,
                            Count = userStorageItem.GetValue(i).ToString(),
                            Icon = item.Icon,
                            Back = _colorLevelItemConfigurator.GetInfo(i).sprite,
                            IconEnable = true,
                            BackEnable = true,
                            EmtyMaterialEnable = false,
                            Selected = SelectedLevel == i,
                            Interactable = true
                        });

                        index++;
                    }
                }

                // Continuing the example, 6 - 2 = 4 empty slots with Count "x0" are appended. If
                // several matching requirements pushed index past six, this value is negative and
                // no placeholders are added.
                var iterationCount = maxItems - index;

                for (var i = 0; i < iterationCount; i++)
                {
                    model.items.Add(new ThingsCraftItemEntity
                    {
                        Id = -1,
                        Level = -1,
                        Count = "x0",
                        Icon = null,
                        Back = null,
                        IconEnable = false,
                        BackEnable = false,
                        EmtyMaterialEnable = true,
                        Selected = false,
                        Interactable = false
                    });

                    index++;
                }

                return model;
            }
        }

        #endregion

        #region EventHandlers

        private void TargetOnOnSlotClickEvent(int currentSlot, bool value) {}

        /// <summary>
        /// A click on an owned level of the material selects that level.
        /// </summary>
        private void OnItemClick(int id, int level)
        {
            ((ThingCraftItemsWindowData) Data).SelectedLevel = level;
            // Rebuilding through WindowEntity moves the Selected flag to the clicked level and
            // refreshes the counts.
            Target.SetData(WindowEntity);
        }

        #endregion

        private void OnGetButtonClick()
        {
            // Opens the materials popup filtered to material items, passing along this window's Id
            // and its current Data.
            _windowManager.Open(WindowId.MATERIALS, new MaterialsPopupWindowData()
            {
                WindowId = this.Id,
                WindowData = Data,
                TitleLabel = _localizationManager.Get("materials"),
                BuyTitleLabel = _localizationManager.Get("buy_resources"),
                ChestsButtonText = _localizationManager.Get("chests"),
                QuestsButtonText = _localizationManager.Get("quests"),
                CloseButtonText = _localizationManager.Get(UIText.Close),
                ChestsDescription = _localizationManager.Get("info_popup_materials_chests"),
                QuestsDescription = _localizationManager.Get("info_popup_materials_quests"),
                ShowQuests = true,
                Type = ItemTypes.Material,
            });
        }
    }
}
