/*
 * Builds an inventory window model from the hero's inventory and hands it to the view. The model
 * is rebuilt whenever the inventory or its size changes while the window is shown. Mediate and
 * UnMediate attach and detach the view's click events. ShowStart and HideStart attach and detach
 * the manager events, so changes are tracked only between those calls. A click on a slot button
 * opens the choice window for that slot type. The extend button only queues an action.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pirates.UI.Mediators
{
    using Common.Data;
    using Components;
    using Injection;
    using Managers;
    using Managers.Actions;
    using global::Records;
    using global::Records.Initialization;
    using global::Types;
    using global::Utilities;
    using Views;
    using WindowsData;
    using ActionManager = global::Managers.ActionManager;

    public sealed class InventoryThingsWindowMediator : LocalizedWindowMediator<InventoryThingsWindowView>
    {
        [Inject] private HeroInventoryManager _heroInventoryManager;
        [Inject] private HeroManager _heroManager;
        [Inject] private ItemsMap _itemMap;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        /// <summary>
        /// Has the same type as _heroInventoryManager. In this class it is used only to look up a
        /// free slot id per slot type.
        /// </summary>
        [Inject] private HeroInventoryManager _inventoryManager;
        [Inject] private ActionManager _actionManager;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.OnExtendInventoryClick += OnExtendInventoryClick;
            Target.OnItemClick += OnItemClickHandler;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.OnExtendInventoryClick -= OnExtendInventoryClick;
            Target.OnItemClick -= OnItemClickHandler;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // The model is built once before the manager subscriptions below. Every later change
            // replaces it with a freshly built model rather than patching it.
            Target.Model = CreateModel();
            _heroInventoryManager.OnChange += OnChangeHandler;
            _heroInventoryManager.OnInventoryChange += OnChangeHandler;
            _heroManager.OnChangeInventorySize += OnChangeHandler;
        }

        public override void HideStart()
        {
            base.HideStart();

            _heroInventoryManager.OnChange -= OnChangeHandler;
            _heroInventoryManager.OnInventoryChange -= OnChangeHandler;
            _heroManager.OnChangeInventorySize -= OnChangeHandler;
        }

        private InventoryThingsWindowModel CreateModel()
        {
            InventoryThingsWindowModel model = new InventoryThingsWindowModel();
            model.MaxCapacity = _heroManager.InventorySize;

            List<IdLevelObjectId> items = _heroInventoryManager.Inventory;
            List<ItemRecord> records = new List<ItemRecord>();

            foreach (IdLevelObjectId id in items)
            {
                // A stored level of 0 is looked up as level 1. For example, an entry with id 5 and
                // level 0 queries GetItemByIdAndLevel(5, 1).
                var level = id.level == 0 ? 1 : id.level;
                ItemRecord record = _itemMap.GetItemByIdAndLevel(id.id, level);
                records.Add(record);
            }

            // Capacity counts the raw inventory entries, not the resolved records.
            model.Capacity = items.Count;

            // Adds one button model per slot type in enum order, skipping None. The "All" model
            // goes last. The view assigns these by index to its fixed button array, so this order
            // decides which button shows which slot.
            foreach (HeroSlotType type in EnumUtils.GetValues<HeroSlotType>())
            {
                if (type == HeroSlotType.None) continue;
                model.Items.Add(CreateSlotItem(type, records));
            }

            var allItem = new InventoryThingsItemModel();
            allItem.Name = _localizationManager.Get(UIText.All);
            allItem.SlotType = HeroSlotType.None;
            // SlotId -1 marks the "All" entry, which belongs to no single slot.
            allItem.SlotId = -1;

            model.Items.Add(allItem);

            return model;
        }

        private InventoryThingsItemModel CreateSlotItem(HeroSlotType slotType, List<ItemRecord> records)
        {
            // The name key is built from the enum's numeric value, so a slot type with value 3
            // reads "slot_type_3". Count is the number of records whose heroSlotType equals this
            // slot type.
            return new InventoryThingsItemModel
            {
                Name = _localizationManager.Get("slot_type_" + (int)slotType),
                Count = records.Count((x) => x.heroSlotType == slotType),
                SlotType = slotType,
                SlotId = _inventoryManager.GetAvaliableSlotId(slotType)
            };
        }

        private void OnChangeHandler()
        {
            Target.Model = CreateModel();
        }

        private void OnItemClickHandler(InventoryThingsItemModel item)
        {
            var type = item.SlotType;
            // The "All" button gets its own title key. Every other button gets "choose" plus a
            // space plus that slot type's localized name.
            var name = type == HeroSlotType.None
                ? _localizationManager.Get("artif_all")
                : _localizationManager.Get("choose") + " " + _localizationManager.Get("slot_type_" + (int)type);
            var data = new ChoiceThingsWindowData(item.SlotId, type, name);
            // The clicked button's slot id, slot type and title are passed to the choice window.
            _windowManager.Open(true, WindowId.CHOICE_THINGS_WINDOW, data);
        }

        private void OnExtendInventoryClick()
        {
            // The model is not rebuilt here. It is rebuilt only when one of the manager events
            // subscribed in ShowStart fires.
            _actionManager.AddAction(new ActionExtendInventory());
        }
    }
}
