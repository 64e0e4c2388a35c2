/*
 * Mediates the garrison's top queue strip: it keeps the view's list of unit slots, tracks the
 * selected slot and counts occupied slots against a maximum. Slot views report count changes and
 * selection through the container view. This class then updates the slot count, removes emptied
 * slots and moves the selection before re-raising CHANGE, SELECT, SLOT_COUNT_CHANGE and REMOVE for
 * its owner. The extra add item, with id 0, stands for an empty selection, and selecting it lets
 * ValidateUnit add a new slot. Mediate and SetDismissContainer must run before any count change,
 * because slot-count updates touch both the view and the dismiss container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pirates.Managers;
using Pirates.UI.Views;
using Injection;

using Locations.Logics;
using Pirates.Utilities;
using Records;
using Pirates.UI.WindowsData;

using Common.Data;
using Common.Utilities;
using Pirates.Records;
using UI.Windows;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class GarrisonTopQueueMediator
    {
        [Inject]
        private UnitRecordMap _unitRecord;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager _localizationManager;

        private GarrisonTopQueueContainerView _view;

        /// <summary>
        /// Number of occupied slots. A new slot takes the incremented value as its Slot number.
        /// </summary>
        private int _slotCount = 0;

        private GarrisonQueueItemView _selectedItem;
        /// <summary>
        /// The container's add item (id 0). It is not part of the view's collection.
        /// </summary>
        private GarrisonQueueItemView _emptyItem;

        /// <summary>
        /// Upper bound for _slotCount; the add item is hidden once the count reaches it.
        /// </summary>
        private int _maxSlotCount;

        private GarrisonTopDismissContainerView _dissmissContainer;

        private readonly OneListener<ItemLevelCount> _onChange = new OneListener<ItemLevelCount>();
        public event Action<ItemLevelCount> CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        private readonly OneListener<ItemLevelCount, int, bool> _onItemSelect = new OneListener<ItemLevelCount, int, bool>();
        public event Action<ItemLevelCount, int, bool> SELECT
        {
            add { _onItemSelect.Add(value); }
            remove { _onItemSelect.Remove(value); }
        }

        private readonly OneListener<int> _onSlotCountChange = new OneListener<int>();
        public event Action<int> SLOT_COUNT_CHANGE
        {
            add { _onSlotCountChange.Add(value); }
            remove { _onSlotCountChange.Remove(value); }
        }

        private readonly OneListener<GarrisonItemLevelCount> _onRemove = new OneListener<GarrisonItemLevelCount>();
        public event Action<GarrisonItemLevelCount> REMOVE
        {
            add { _onRemove.Add(value); }
            remove { _onRemove.Remove(value); }
        }

        public void Mediate(GarrisonTopQueueContainerView view)
        {
            _view = view;
            _view.Initialize(_localizationManager, _unitRecord, _spriteManager);
            _emptyItem = _view.AddEmptyItem();

            _view.CHANGE += OnItemChange;
            _view.SELECT += OnItemSelect;

            // REMOVE is forwarded unchanged, because the slot views compute the removed amount
            // themselves.
            _view.REMOVE += _onRemove.Invoke;
        }

        public void SetMaxSlotCount(int count)
        {
            _maxSlotCount = count;
        }

        public void SetDismissContainer(GarrisonTopDismissContainerView container)
        {
            _dissmissContainer = container;
            _dissmissContainer.DISMISS_CLICK += OnDismissClick;
        }

        private void OnItemChange(GarrisonQueueItemView item)
        {
            // A positive count keeps the slot, and a selection still on the add item moves to this
            // slot.
            if (item.ItemLevelCount.count > 0)
            {
                if(_selectedItem != null && _selectedItem.ItemLevelCount.id == 0)
                { 
                    OnItemSelect(item);
                }
            }
            else
            {
                // At zero count the slot goes back to the view's pool and the selection falls back
                // to the add item.
                _slotCount--;
                _view.RemoveItem(item);
                UnselectItems();
                SelectAdditem();
            }

            // Refreshes the count label and the stored count before owners hear CHANGE.
            item.SetCount(item.ItemLevelCount.count);
            _onChange.Invoke(item.ItemLevelCount);
        }

        private void OnSlotCountChange()
        {
            _onSlotCountChange.Invoke(_slotCount);
            // For example, with a maximum of 3, counts 0 to 2 show the add item and a count of 3
            // hides it.
            AddButtonVisible(_slotCount < _maxSlotCount);

            // The skin changes only when it disagrees with the collection: any slot gives the
            // dissolve skin, and no slots give the warning skin.
            if(_view.Collection.Count > 0 && !_dissmissContainer.DissolveState)
            {
                _dissmissContainer.SetDissolveSkin();
            }
            else if(_view.Collection.Count <= 0 && _dissmissContainer.DissolveState)
            {
                _dissmissContainer.SetWarningSkin();
            }
        }

        private void OnItemSelect(GarrisonQueueItemView item)
        {
            OnItemSelect(item, false);
        }

        private void OnItemSelect(GarrisonQueueItemView item, bool newItem)
        {
            // Slot numbers decide whether the selection changed, so selecting the current slot
            // again raises nothing.
            if(_selectedItem == null || _selectedItem.Slot != item.Slot)
            { 
                if (_selectedItem != null)
                {
                    _selectedItem.Selected = false;
                }
                item.Selected = true;

                _selectedItem = item;
            
                // The slot index is 1-based for items in the view's collection and -1 for the add
                // item, which is not in the collection. newItem tells listeners that the slot was
                // just created.
                _onItemSelect.Invoke(item.ItemLevelCount, _view.GetSlotIndexByViewItem(item), newItem);
            }
        }

        public void SelectAdditem()
        {
            OnItemSelect(_emptyItem);
        }

        public void SelectFirstSlot()
        {
            // First() throws on an empty collection, so this needs at least one slot.
            GarrisonQueueItemView firstItem = _view.Collection.First();
            OnItemSelect(firstItem);
        }
 
        public void AddButtonVisible(bool value)
        {
            _emptyItem.gameObject.SetActive(value);
        }

        public void UnselectItems()
        {
            if(_selectedItem != null)
            { 
                _selectedItem.Selected = false;
                _selectedItem = null;
            }
        }

        public void ValidateUnit(ItemLevelCount item, bool ignoreSelection = false)
        {
            // A unit matching the selected slot's id and level updates that slot. A zero count
            // removes the slot and clears the selection.
            if (_selectedItem != null && _selectedItem.ItemLevelCount.id == item.id && _selectedItem.ItemLevelCount.level == item.level)
            {
                if (item.count > 0)
                {
                    _selectedItem.SetCount(item.count);
                }
                else
                {
                    _slotCount--;
                    _view.RemoveItem(_selectedItem);
                    OnSlotCountChange();
                    UnselectItems();
                } 
            }
            else if ((_selectedItem != null && _selectedItem.ItemLevelCount.id == 0) || ignoreSelection)
            {
                // Otherwise a new slot is added, but only when the add item is selected or
                // ignoreSelection is set. For example, with two slots the new one gets Slot 3. Any
                // other selection leaves the call without effect.
                _slotCount++;
            
                GarrisonQueueItemView newSlot = _view.AddItem(item, _slotCount);
                OnSlotCountChange();
                if(!ignoreSelection)
                {
                    OnItemSelect(newSlot, true);
                }
            }
        }

        public void Parce(List<GarrisonItemLevelCount> data)
        {
            // Each entry goes through ValidateUnit with ignoreSelection, so slots are added
            // without changing the selection. An entry matching the selected slot's id and level
            // updates that slot instead.
            foreach (GarrisonItemLevelCount unit in data)
            {
                ValidateUnit(new ItemLevelCount(unit.id, unit.level, unit.count), true);
            }
        }
        
        private void OnDismissClick()
        {
        }

        public int GetSlotIdByHash(GarrisonQueueItemView item)
        {
            // Returns a 0-based position, unlike the 1-based GetSlotIndexByViewItem, or -1 when
            // the item is absent.
            return _view.Collection.IndexOf(item);
        }

        public void SetSlotCount(int count)
        {
            // Sets the count directly and runs the same notifications as an add or a removal.
            _slotCount = count;
            OnSlotCountChange();
        }

        public void Clear()
        {
            // Resets the selection, the count and the view, but raises no SLOT_COUNT_CHANGE.
            UnselectItems();
            _slotCount = 0;
            _view.Clear();
        }
    }
}
