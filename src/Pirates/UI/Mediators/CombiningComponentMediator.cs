/*
 * Drives the combine window: it lists the player's items of the type belonging to the selected
 * tab, lets the player pick one, and lays out the combine slots and the next-level result slot for
 * it. View events (tab toggle, item click, slot click, combine button) are wired in Mediate and
 * unwired in UnMediate, and ShowStart subscribes to storage changes that HideStart drops again.
 * Every redraw runs UpdateContent for the item list and UpdateSlots for the slots, both reading
 * the per-tab selection kept in _selectedItems. Combining either queues one ActionCombine or, when
 * at least two full sets are possible, opens the combine-all popup with the number of sets.
 */
using Common.Data;
using Common.Utilities;
using DG.Tweening;
using Managers;
using Records;
using Records.Initialization;
using Pirates.Managers.Actions;
using Locations.Logics;
using Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities;
using Pirates.Managers;
using Injection;
using UnityEngine.UI;
using Pirates.UI.WindowsData;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Mediators
{
    public class CombiningComponentMediator : LocalizedWindowMediator<CombiningComponentsView>
    {
        #region dependencies

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private LoadSpritesManager _loadSpritesManager;

        [Inject]
        private ItemsMap _itemsMap;

        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;

        [Inject]
        private CombineObjectsConfigurator _combineObjectsConfigurator;

        [Inject]
        private global::Net.ServerRequest _serverRequest;

        [Inject]
        private INotificationManager _notificationManager;

        [Inject]
        protected ActionManager _actionManager;

        #endregion

        /// <summary>
        /// Selected item per tab index, so switching tabs brings back that tab's choice; HideStart
        /// and Dispose replace it with an empty map.
        /// </summary>
        private Dictionary<int, IdLevelCount> _selectedItems = new Dictionary<int, IdLevelCount>();

        /// <summary>
        /// Highest item level; items at this level count as not combinable, are refused on click,
        /// and give no higher result in the result slot.
        /// </summary>
        private int MAX_LEVEL = 6;

        public CombiningComponentMediator()
        {
        }

        #region WindowMediator

        public override void Mediate(object value)
        {
            // The cast yields null for any other object, which is logged and stops mediation
            // before any event is subscribed and before base.Mediate runs.
            Target = value as CombiningComponentsView;
            if (Target == null)
            {
                Logger.LogException(new System.NullReferenceException());
                return;
            }

            Target.OnToggleSelect += OnToggleSelectHandler;
            Target.OnItemClick += OnItemClickHandler;
            Target.OnSlotClick += OnSlotClickHandler;
            Target.OnButtonCombine += OnButtonCombine;

            base.Mediate(value);
        }

        public override void UnMediate()
        {
            if (Target == null)
            {
                Logger.LogException(new System.NullReferenceException());
                return;
            }

            // Mirrors the subscriptions made in Mediate, so the view keeps no handlers of this
            // mediator after unmediation.
            Target.OnToggleSelect -= OnToggleSelectHandler;
            Target.OnItemClick -= OnItemClickHandler;
            Target.OnSlotClick -= OnSlotClickHandler;
            Target.OnButtonCombine -= OnButtonCombine;
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            if (Target == null)
            {
                Logger.LogException(new System.NullReferenceException());
                return;
            }

            // Optional window data; when present, its Type picks the opening tab.
            var data = Data as CombiningComponentsWindowData;

            Target.TitleLabel = _localizationManager.Get("combine");
            Target.ButtonText = _localizationManager.Get("to_combine");
            // The tab must be set before UpdateContent and UpdateSlots, which read CurrentType and
            // the per-tab selection through Target.SelectedTab.
            Target.SelectedTab = data == null ? Target.DefaultTab : _combineObjectsConfigurator.GetTabIndexByType(data.Type);

            SetTabTexts();

            UpdateContent();
            UpdateSlots();

            // Storage changes redraw the window while it is shown; HideStart removes this handler.
            _itemManager.UserStorage.CHANGE_WITHOUT_RESOURCES += UserStorageOnChange;
        }

        public override void HideStart()
        {
            base.HideStart();

            // Clears the view and forgets every tab's selection, so the next opening starts with
            // empty slots.
            Target.Dispose();
            _selectedItems = new Dictionary<int, IdLevelCount>();

            _itemManager.UserStorage.CHANGE_WITHOUT_RESOURCES -= UserStorageOnChange;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (Target != null)
                Target.Dispose();

            _selectedItems = new Dictionary<int, IdLevelCount>();
        }

        #endregion

        private void SetTabTexts()
        {
            var tabs = _combineObjectsConfigurator.Tabs;
            if (tabs == null || tabs.Count == 0)
            {
                Logger.LogException(new System.NullReferenceException("no tabs in CombineObjectsConfigurator"));
                return;
            }

            // Labels are matched to configurator tabs by position; labels past the last tab keep
            // their text, and a missing tab list only logs.
            var index = 0;
            foreach (var tabText in Target.TabTexts)
            {
                var tabInfo = tabs.ElementAtOrDefault(index);
                if (tabInfo != null)
                    tabText.text = _localizationManager.Get(tabInfo.name);

                ++index;
            }
        }

        /// <summary>
        /// Rebuilds the item list for the selected tab; the error text is always set but only shown
        /// when the tab has no item with a nonzero count.
        /// </summary>
        private void UpdateContent()
        {
            var tabInfo = _combineObjectsConfigurator.GetTab(SelectedTab);

            var items = Items;
            Target.SetComponents(items);
            Target.ShowError = items.Count == 0;
            Target.ErrorText = _localizationManager.Get(tabInfo.errorText);
        }

        private void UpdateSlots()
        {
            // With nothing selected, or with none of the selected item left, every slot is drawn
            // empty and the combine button is disabled.
            if (SelectedItem == null || SelectedItem.count == 0)
            {
                SetEmptySlots();
                return;
            }

            var itemRecord = _itemsMap.GetItemByIdAndLevel(SelectedItem.id, SelectedItem.level);

            var selectedItemCount = SelectedItem.count;
            var slotInfoCount = SlotInfo.count;
            var slots = new List<CombiningSlotEntity>();
            // Slots fill in order: the first ones hold the selected item while its count lasts,
            // the rest up to SlotInfo.count are empty and clickable, and those past SlotInfo.count
            // are locked. Example: SlotsCount 5, SlotInfo.count 3 and count 2 give filled, filled,
            // empty, locked, locked.
            for (var i = 0; i < SlotsCount; ++i)
            {
                // Marks slots beyond the number of items this combine needs.
                var isNotEnough = i > slotInfoCount - 1;
                // A needed slot is empty once the remaining count has run out; only such slots get
                // an enabled button and animator, so clicking them reaches OnSlotClickHandler.
                var isEmpty = selectedItemCount == 0 && !isNotEnough;
                slots.Add(new CombiningSlotEntity
                {
                    Id = isEmpty ? -1 : itemRecord.id,
                    Level = isEmpty ? -1 : itemRecord.level,
                    ShowIcon = !isEmpty && !isNotEnough,
                    IconSprite = isEmpty ? null : _spriteManager.GetSprite(itemRecord.icon),
                    BackgroundSprite = _colorLevelItemConfigurator.GetInfo(isEmpty || isNotEnough ? -1 : itemRecord.level).sprite,
                    EnableButton = isEmpty,
                    EnableAnimator = isEmpty,
                    IsLocked = isNotEnough,
                    IsEmpty = isEmpty,
                    IsSelected = !isEmpty && !isNotEnough
                });

                // Counts down the items still to place, so later slots switch from filled to
                // empty.
                if (selectedItemCount > 0)
                    --selectedItemCount;
            }

            // At MAX_LEVEL the result slot shows the item's own level instead of level + 1.
            var nextLevel = SelectedItem.level;
            if (!MaxLevel)
                ++nextLevel;

            var nextLevelItemRecord = _itemsMap.GetItemByIdAndLevel(SelectedItem.id, nextLevel);
            Target.SetSlots(slots);
            Target.SetMainSlot(new CombiningSlotEntity
            {
                Id = nextLevelItemRecord.id,
                Level = nextLevelItemRecord.level,
                ShowIcon = true,
                IconSprite = _spriteManager.GetSprite(nextLevelItemRecord.icon),
                BackgroundSprite = _colorLevelItemConfigurator.GetInfo(nextLevelItemRecord.level).sprite,
                IsLocked = false,
                IsEmpty = false,
                IsSelected = !MaxLevel && EnoughItems
            });

            // The button is enabled only when a higher level exists and the selected count covers
            // every needed slot.
            Target.ButtonEnable = !MaxLevel && EnoughItems;
        }

        /// <summary>
        /// Заполняет слоты для крафта пустыми объектами.
        /// </summary>
        private void SetEmptySlots()
        {
            // Level -1 is the key used throughout for the empty-slot background.
            var slots = new List<CombiningSlotEntity>();
            for (var i = 0; i < SlotsCount; ++i)
            {
                slots.Add(new CombiningSlotEntity
                {
                    ShowIcon = false,
                    BackgroundSprite = _colorLevelItemConfigurator.GetInfo(-1).sprite,
                    EnableButton = false,
                    EnableAnimator = false,
                    IsLocked = false,
                    IsEmpty = true,
                    IsSelected = false,
                });
            }

            Target.SetSlots(slots);
            Target.SetMainSlot(new CombiningSlotEntity
            {
                ShowIcon = false,
                BackgroundSprite = _colorLevelItemConfigurator.GetInfo(-1).sprite,
                IsLocked = false,
                IsEmpty = true,
                IsSelected = false,
            });

            Target.ButtonEnable = false;
        }

        /// <summary>
        /// One entity per stored item of the current type, ordered by CompareWithCombine so
        /// combinable items lead the list.
        /// </summary>
        private List<CombiningItemEntity> Items
        {
            get
            {
                var items = new List<CombiningItemEntity>();

                var currentItems = _itemManager.UserStorage.GetItemsLevelByType((int)CurrentType);

                currentItems.Sort(CompareWithCombine);

                foreach (var info in currentItems)
                {
                    // Entries with a zero count stay out of the list, so a tab with nothing left
                    // shows the error text.
                    if (info.count == 0)
                        continue;

                    var itemRecord = _itemsMap.GetItemByIdAndLevel(info.id, info.level);

                    var entity = new CombiningItemEntity
                    {
                        Id = itemRecord.id,
                        Level = itemRecord.level,
                        Count = info.count.ToString(),
                        Name = _localizationManager.Get(itemRecord.name),
                        IconSprite = _spriteManager.GetSprite(itemRecord.icon),
                        BackgroundSprite = _colorLevelItemConfigurator.GetInfo(itemRecord.level).rectItemSprite,
                        Glow = _colorLevelItemConfigurator.GetInfo(itemRecord.level).color
                    };

                    items.Add(entity);
                }

                return items;
            }
        }

        /// <summary>
        /// An item is combinable when its count reaches the slot count configured for its level and
        /// it is below MAX_LEVEL.
        /// </summary>
        private bool CanCombineItem(ItemLevelCount item)
        {
            var info = _combineObjectsConfigurator.GetSlots(item.level);
            return item.count >= info.count && item.level < MAX_LEVEL;
        }

        #region properties

        private ItemTypes CurrentType
        {
            // Maps the selected tab index to the item type listed under that tab.
            get { return _combineObjectsConfigurator.GetTab(SelectedTab).type; }
        }

        private int SelectedTab
        {
            get { return Target.SelectedTab; }
        }

        /// <summary>
        /// Reads and writes the entry for the current tab; the getter gives null when that tab has
        /// no selection yet.
        /// </summary>
        private IdLevelCount SelectedItem
        {
            get
            {
                IdLevelCount item;
                _selectedItems.TryGetValue(SelectedTab, out item);
                return item;
            }
            set
            {
                if (_selectedItems.ContainsKey(SelectedTab))
                    _selectedItems[SelectedTab] = value;
                else
                    _selectedItems.Add(SelectedTab, value);
            }
        }

        private int SlotsCount
        {
            get { return _combineObjectsConfigurator.SlotsCount; }
        }

        /// <summary>
        /// Slot requirement for the current selection; EnoughItems, CanCombineAll and
        /// CombineComponents all compare counts against its count.
        /// </summary>
        private CombineSlotsInfo SlotInfo
        {
            get { return _combineObjectsConfigurator.GetSlots(SelectedItem); }
        }

        /// <summary>
        /// False with no selection, so a null selection never blocks a combine on level grounds.
        /// </summary>
        private bool MaxLevel
        {
            get
            {
                if (SelectedItem == null)
                    return false;

                return SelectedItem.level == MAX_LEVEL;
            }
        }

        private bool EnoughItems
        {
            get
            {
                if (SlotInfo == null || SelectedItem == null)
                    return false;

                // Соблюдение жесткого требования по кол-ву вещей.
                return SelectedItem.count >= SlotInfo.count;
            }
        }

        /// <summary>
        /// True when at least two full sets are available, e.g. count 7 with a slot count of 3
        /// gives 7 &gt;= 6.
        /// </summary>
        private bool CanCombineAll
        {
            get
            {
                if (SlotInfo == null || SelectedItem == null)
                    return false;

                return SelectedItem.count >= SlotInfo.count * 2;
            }
        }

        #endregion

        #region handlers

        /// <summary>
        /// Max-level items cannot be selected; the count is read fresh from storage so the slots
        /// show what the player has now.
        /// </summary>
        private void OnItemClickHandler(int id, int level)
        {
            if (level == MAX_LEVEL)
            {
                _notificationManager.NotifyError("err_combine_max_level");
                return;
            }

            SelectedItem = new IdLevelCount
            {
                id = id,
                level = level,
                count = _itemManager.UserStorage.GetItemValue(id, level)
            };
            UpdateSlots();
        }

        /// <summary>
        /// The clicked id and level are not used; the popup is built from the current tab's
        /// popupInfo and gets this window's Id and Data.
        /// </summary>
        private void OnSlotClickHandler(int id, int level)
        {
            var tab = _combineObjectsConfigurator.GetTab(SelectedTab);

            _windowManager.Open(WindowId.MATERIALS, new MaterialsPopupWindowData
            {
                WindowId = Id,
                WindowData = Data,
                TitleLabel = _localizationManager.Get(tab.popupInfo.titleLabel),
                BuyTitleLabel = _localizationManager.Get(tab.popupInfo.buyTitleLabel),
                ChestsButtonText = _localizationManager.Get("chests"),
                QuestsButtonText = _localizationManager.Get("quests"),
                CloseButtonText = _localizationManager.Get(UIText.Close),
                ChestsDescription = _localizationManager.Get(tab.popupInfo.chestsDescription),
                QuestsDescription = _localizationManager.Get(tab.popupInfo.questsDescription),
                ShowQuests = tab.popupInfo.showQuests,
                ShowChests = tab.popupInfo.showChests,
                Type = tab.type
            });
        }

        /// <summary>
        /// The passed index is not used; the refresh reads Target.SelectedTab and the selection
        /// stored for that tab.
        /// </summary>
        private void OnToggleSelectHandler(int tabIndex)
        {
            UpdateContent();
            UpdateSlots();
        }

        private void OnButtonCombine()
        {
            if (Validated)
                CombineComponents();
        }

        /// <summary>
        /// Checks run in order and the first failure stops the combine. With no selection while the
        /// item list is empty (ShowError set), the first check passes; MaxLevel and EnoughItems are
        /// then false for a null selection, so the materials popup opens instead of an error.
        /// </summary>
        private bool Validated
        {
            get
            {
                if (SelectedItem == null && (!Target.ShowError))
                {
                    _notificationManager.NotifyError(_localizationManager.Get("no_selected_component"));
                    return false;
                }

                if (MaxLevel)
                {
                    _notificationManager.NotifyError(_localizationManager.Get("component_on_max_level"));
                    return false;
                }

                // Lacking items is answered with the same materials popup a slot click opens,
                // rather than an error message.
                if (!EnoughItems)
                {
                    var tab = _combineObjectsConfigurator.GetTab(SelectedTab);
                    _windowManager.Open(WindowId.MATERIALS, new MaterialsPopupWindowData
                    {
                        WindowId = Id,
                        WindowData = Data,
                        TitleLabel = _localizationManager.Get(tab.popupInfo.titleLabel),
                        BuyTitleLabel = _localizationManager.Get(tab.popupInfo.buyTitleLabel),
                        ChestsButtonText = _localizationManager.Get("chests"),
                        QuestsButtonText = _localizationManager.Get("quests"),
                        CloseButtonText = _localizationManager.Get(UIText.Close),
                        ChestsDescription = _localizationManager.Get(tab.popupInfo.chestsDescription),
                        QuestsDescription = _localizationManager.Get(tab.popupInfo.questsDescription),
                        ShowQuests = tab.popupInfo.showQuests,
                        ShowChests = tab.popupInfo.showChests,
                        Type = tab.type
                    });
                    return false;
                }

                return true;
            }
        }

        #endregion

        private void CombineComponents()
        {
            // Repeats the null cases Validated already rules out; here they only log.
            if (SlotInfo == null || SelectedItem == null)
            {
                Logger.LogException(new System.NullReferenceException("no selected items for combine"));
                return;
            }

            // Если можно скрафтить 2 и более, то открываем popup с запросом пользователем.
            // Иначе делаем action.
            if (CanCombineAll)
            {
                // ComplectsCount uses integer division, so count 7 with a slot count of 3 offers 2
                // sets.
                _windowManager.Open(WindowId.COMBINE_ALL_POPUP, new ToCombineAllPopupWindowData
                {
                    WindowId = Id,
                    WindowData = Data,
                    Id = SelectedItem.id,
                    Level = SelectedItem.level,
                    Count = SlotInfo.count,
                    ComplectsCount = SelectedItem.count/SlotInfo.count
                });
            }
            else
            {
                // A single combine of one set of SlotInfo.count items, with a final argument of 1.
                var action = new ActionCombine(SelectedItem.id, SelectedItem.level, SlotInfo.count, 1);
                _actionManager.AddAction(action);
            }
        }

        /// <summary>
        /// Updates the stored count of the selected item in place before the redraw, so UpdateSlots
        /// sees the new amount after a combine or any other storage change.
        /// </summary>
        private void UserStorageOnChange()
        {
            if (SelectedItem != null)
                SelectedItem.count = _itemManager.UserStorage.GetItemValue(SelectedItem.id, SelectedItem.level);

            UpdateContent();
            UpdateSlots();
        }

        /// <summary>
        /// Сравнение для сортировки: сначала вещи, которые можно объединить.
        /// </summary>
        private int CompareWithCombine(ItemLevelCount a, ItemLevelCount b)
        {
            // Combinable items come first: the result is -1, putting a before b, when only a is
            // combinable, and equal status falls back to Compare.
            var statusA = CanCombineItem(a);
            var statusB = CanCombineItem(b);
            return statusA == statusB
                            ? Compare(a, b)
                            : (!statusA && statusB) ? 1 : -1;
        }

        // Сравнение по уровню и количеству.
        private int Compare(ItemLevelCount a, ItemLevelCount b)
        {
            // Higher level first, then larger count; e.g. level 3 sorts before level 2, and at
            // equal level count 10 before count 4.
            return a.level != b.level
                ? b.level.CompareTo(a.level)
                : b.count.CompareTo(a.count);
        }
    }
}
