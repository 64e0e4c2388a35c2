/*
 * Drives the component inventory window: it shows stored materials on tab 0 and runes on any other
 * tab. Mediate subscribes to the view's tab and item events, and UnMediate removes them. ShowStart
 * resets the window to tab 0. Each tab switch runs SetTabContent, which reloads that type's
 * level/count entries from user storage into _collection, sorts them and builds one item data per
 * entry for the view. Item clicks look up the record and the count in _collection, so click
 * handling depends on the entries loaded by the last SetTabContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Common.Utilities;
using Injection;
using Records;
using UnityEngine;
using Pirates.Managers;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.Components;
using Pirates.UI.WindowsData;
using Records.Initialization;
using Types;
using Utilities;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Mediators
{
    public class InventoryOfComponentsMediator : BaseWindowMediator<InventoryOfComponentsView>
    {
        [Inject] private ItemManager                  _itemManager;
        [Inject] private LocalizationManager          _localizationManager;
        [Inject] private ISpriteManager               _spriteManager;
        [Inject] private ItemsMap                     _itemMap;
        [Inject] private ColorLevelItemConfigurator   _colorLevelItemConfigurator;
        [Inject] private IWindowsManager              _windowManager;

        /// <summary>
        /// Tab index used by SetTabContent: 0 means materials, and any other value means runes.
        /// </summary>
        private int _currentTab = 0;
        private WindowIOCEntity _windowIOCEntity;
        private InventoryOfComponentsItemData[] _previousData;

        /// <summary>
        /// Replaced as a whole on each SetTabContent. OnItemClickHendler reads counts from it, so
        /// it reflects only the tab loaded last.
        /// </summary>
        private List<ItemLevelCount> _collection = new List<ItemLevelCount>();
        
        /// <summary>
        /// Reuses one entity but re-reads every localized string on each access, so a language
        /// change shows up on the next ShowStart.
        /// </summary>
        private WindowIOCEntity _windowIOCEntityProp {
            get
            {
                if(_windowIOCEntity == null)
                    _windowIOCEntity = new WindowIOCEntity();
                
                _windowIOCEntity.Title = _localizationManager.Get("component_inventory");
                _windowIOCEntity.Materials = _localizationManager.Get("materials");
                _windowIOCEntity.Runes = _localizationManager.Get("runes");
                _windowIOCEntity.NoMaterials = _localizationManager.Get("no_materials");
                _windowIOCEntity.NoRunes = _localizationManager.Get("no_runes");
                _windowIOCEntity.Rares = _localizationManager.Get("rares");
                _windowIOCEntity.Cores = _localizationManager.Get("cores");
                _windowIOCEntity.Details = _localizationManager.Get("details");
                
                return _windowIOCEntity;
            }
        }
        
        /// <summary>
        /// Subscribes before base.Mediate. If the value is not an InventoryOfComponentsView, it
        /// logs and returns without calling base.Mediate.
        /// </summary>
        public override void Mediate(object value)
        {
            Target = value as InventoryOfComponentsView;
            if (Target == null)
            {
                Logger.LogException(new NullReferenceException());
                return;
            }
            Target.OnToggleSelect += OnToggleSelectHendler;
            Target.OnItemClick += OnItemClickHendler;
            base.Mediate(value);
        }

        /// <summary>
        /// Each show starts on tab 0, whichever tab was open before.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            
            if (Target == null)
            {
                Logger.LogException(new NullReferenceException());
                return;
            }
            
            // The strings are set before the tab is selected, so the view has its labels before
            // content arrives.
            Target.WindowIOCEntity = _windowIOCEntityProp;
            _currentTab = 0;
            Target.SelectTab(_currentTab);
            
            SetTabContent(_currentTab);
        }

        /// <summary>
        /// With no Target it logs and returns without calling base.UnMediate.
        /// </summary>
        public override void UnMediate()
        {
            if (Target == null)
            {
                Logger.LogException(new NullReferenceException());
                return;
            }
            
            Target.OnToggleSelect -= OnToggleSelectHendler;
            Target.OnItemClick -= OnItemClickHendler;
            base.UnMediate();
        }
        
        private void CloseButtonClick()
        {
            Close();
        }

        /// <summary>
        /// Any index other than 0 loads runes, so index 1 and index 5 both show the rune list.
        /// </summary>
        private void OnToggleSelectHendler(int index)
        {
            Logger.Log($"[InventoryOfComponentsMediator][OnToggleSelectHendler] index {index}");
            _currentTab = index;
            
            SetTabContent(_currentTab);
        }

        /// <summary>
        /// Returns quietly when no record exists for the id and level pair.
        /// </summary>
        private void OnItemClickHendler(int itemId, int itemLevel)
        {
            Logger.Log($"[InventoryOfComponentsMediator][OnItemClickHendler] id:{itemId} level:{itemLevel}");

            ItemRecord record = _itemMap.GetItemByIdAndLevel(itemId, itemLevel);
            if(record == null) return;

            RuneInfoPopupData _popupData  = new RuneInfoPopupData();
            _popupData.Title = record.type == ItemTypes.Material ? "materials" : "runes";
            _popupData.ItemRecord = record;
            // Both ids are set to -1 for the popup opened from the inventory.
            _popupData.ObjectId = -1;
            _popupData.SlotId = -1;

            // The quantity is left unset when _collection has no entry for the clicked id and
            // level.
            if (_collection != null && _collection.Count > 0)
            {
                // Matches by id and level, so with several levels of one id the count comes from
                // the entry at the clicked level.
                var find = _collection.Where(i => (i != null && i.id == itemId && i.level == itemLevel));
                if (find != null && find.Count() > 0)
                {
                    var itemLevelCount = find.FirstOrDefault();
                    if(itemLevelCount != null)
                    {
                        _popupData.Quntity = global::Utilities.TextsUtilites.GetCountableText(itemLevelCount.count);
                    }
                }
            }

            // Only non-material items open the rune info popup.
            if (record.type != ItemTypes.Material)
            {
                _windowManager.Open(WindowId.RUNE_INFO_POPUP, _popupData);
            }
        }

        /// <summary>
        /// Slot i of the array matches _collection[i] after sorting. A null entry, or one with no
        /// matching record, leaves a null slot, so for 4 entries where entry 2 has no record the
        /// view gets [a, b, null, d].
        /// </summary>
        private void SetTabContent(int index)
        {
            ItemTypes type = index == 0 ? ItemTypes.Material : ItemTypes.Rune;
            _collection = _itemManager.UserStorage.GetItemsLevelByType((int)type);
            // Sorting happens before the array is built, so the view receives items in Compare
            // order.
            _collection.Sort(Compare);
            
            InventoryOfComponentsItemData[] data = new InventoryOfComponentsItemData[_collection.Count];
            
            for (int i = 0; i < data.Length; i++)
            {
                if (_collection[i] == null)
                    continue;
                
                ItemRecord record = _itemMap.GetItemByIdAndLevel(_collection[i].id, _collection[i].level);
                if(record == null)
                    continue;
                
                InventoryOfComponentsItemData target = new InventoryOfComponentsItemData();
                target.Id = record.id;
                target.Level = record.level;
                target.Type = (int)type;

                // If a manager is missing, the matching field keeps its default: Name and Icon
                // stay null, and GlowColor stays the default Color with all four components at
                // zero.
                if (_localizationManager != null)
                {
                    target.Name = _localizationManager.Get(record.name);
                }
                
                target.Count = _collection[i].count;

                if (_spriteManager != null)
                {
                    target.Icon = _spriteManager.GetSprite(record.icon);
                }

                if (_colorLevelItemConfigurator != null)
                {
                    // Background and glow color depend only on the item level, not on its type.
                    ColorLevelItemConfigurator.ColorInfo info = _colorLevelItemConfigurator.GetInfo(record.level);
                    if (info != null)
                    {
                        target.Background = info.rectItemSprite;
                        target.GlowColor = info.color;
                    }
                }

                data[i] = target;
            }
            
            // Target is not checked here. Both callers reach this only after Mediate has set a
            // view.
            Target.SetContent(data);
        }

        /// <summary>
        /// Orders by level first, then count, then id, each highest first. For example, (id 5,
        /// level 2, count 3) comes before (id 7, level 1, count 10), and among entries with level 2
        /// and count 3, id 7 comes before id 5. A null on either side compares as equal.
        /// </summary>
        private int Compare(ItemLevelCount x, ItemLevelCount y)
        {
            if (x == null || y == null) return 0;

            if (x.level > y.level) return -1;
            if (x.level < y.level) return 1;
            
            if (x.count > y.count) return -1;
            if (x.count < y.count) return 1;
            
            if (x.id > y.id) return -1;
            if (x.id < y.id) return 1;
            
            return 0;
        }
    }
}
