/*
 * Holds one building's garrison as an ordered list of slots, each a unit id, level and count, and
 * raises events when the slots change. The owner fills it from server summaries with Parce. After
 * that, the add, remove, change-type and dismiss methods edit the list and report each edit
 * through the matching event. DestroyUnits and Clear edit it without raising events. _slotCount is
 * recomputed after edits so SlotsCount tracks the list length; DismissFullGarrison zeroes it
 * before its handlers run and clears the list after them.
 */
using Net.Summary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Locations.Logics
{
    public class GarrisonComponent
    {
        private int _objectId;
        private int _slotCount;

        private readonly OneListener<int, int, GarrisonItemLevelCount> _onAddUnit =
            new OneListener<int, int, GarrisonItemLevelCount>();

        private readonly OneListener<int, int, GarrisonItemLevelCount> _onRemoveUnit =
            new OneListener<int, int, GarrisonItemLevelCount>();

        private readonly OneListener<int, List<GarrisonItemLevelCount>> _onDismiss =
            new OneListener<int, List<GarrisonItemLevelCount>>();

        private readonly OneListener<int, int, GarrisonItemLevelCount, GarrisonItemLevelCount> _onSlotChangeType =
            new OneListener<int, int, GarrisonItemLevelCount, GarrisonItemLevelCount>();

        /// <summary>
        /// Index arguments and event slot numbers refer to positions in this list; removing a slot
        /// moves every later slot to one lower index.
        /// </summary>
        private List<GarrisonItemLevelCount> _garrisonSlots = new List<GarrisonItemLevelCount>();

        public GarrisonComponent(int objectId)
        {
            _objectId = objectId;
        }

        public event Action<int, int, GarrisonItemLevelCount> ADD_UNIT
        {
            add { _onAddUnit.Add(value); }
            remove { _onAddUnit.Remove(value); }
        }

        public event Action<int, int, GarrisonItemLevelCount> REMOVE_UNIT
        {
            add { _onRemoveUnit.Add(value); }
            remove { _onRemoveUnit.Remove(value); }
        }

        public event Action<int, List<GarrisonItemLevelCount>> DISMISS
        {
            add { _onDismiss.Add(value); }
            remove { _onDismiss.Remove(value); }
        }

        public event Action<int, int, GarrisonItemLevelCount, GarrisonItemLevelCount> SLOT_CHANGE_UNIT_TYPE
        {
            add { _onSlotChangeType.Add(value); }
            remove { _onSlotChangeType.Remove(value); }
        }

        public int ObjectId
        {
            get { return _objectId; }
        }

        public List<GarrisonItemLevelCount> GarrisonSlots
        {
            get { return _garrisonSlots; }
        }

        public int SlotsCount
        {
            get { return _slotCount; }
        }

        /// <summary>
        /// An index past the end returns 0 instead of throwing, so callers can probe empty slots.
        /// </summary>
        public int GetSlotUnitCount(int slotIndex)
        {
            return _garrisonSlots.Count > slotIndex ? _garrisonSlots[slotIndex].count : 0;
        }

        public void Parce(List<UnitGarrisonSummary> unit)
        {
            // OrderBy is stable, so summaries with equal orderId keep their input order; the list
            // is rebuilt from scratch and no event fires.
            var sortedUnit = unit.OrderBy(x => x.orderId);
            _garrisonSlots.Clear();
            foreach (var units in sortedUnit)
            {
                _garrisonSlots.Add(new GarrisonItemLevelCount(units.unitId, units.level, units.count));
            }
            
            _slotCount = _garrisonSlots.Count;
        }

        public void AddUnits(GarrisonItemLevelCount[] unit)
        {
            foreach (var units in unit)
            {
                // Passing SlotsCount, which equals the current list length, makes AddUnit append,
                // so each entry becomes a new slot even if an earlier slot holds the same unit.
                AddUnit(units, SlotsCount);
            }
        }

        public void AddUnit(GarrisonItemLevelCount unit, int slot)
        {
            // Any index past the last slot appends the units at the end, but the event reports the
            // requested index: slot 7 on a 3-slot list appends at index 3 and reports 7.
            if(slot > _garrisonSlots.Count - 1)
            {
                _garrisonSlots.Add(unit);
            }
            else
            {
                // The struct is copied out, changed and written back because a list element of
                // value type cannot be edited in place; the count is merged without comparing id
                // or level.
                var slotInfo = _garrisonSlots[slot];
                slotInfo.count += unit.count;
                _garrisonSlots[slot] = slotInfo;
            }

            _slotCount = _garrisonSlots.Count;
            _onAddUnit.Invoke(_objectId, slot, unit);
        }
        
        public void RemoveUnit(GarrisonItemLevelCount item, int slot)
        {
            // Out-of-range slots are ignored and no event is raised.
            if (_garrisonSlots.Count > slot)
            {
                var slotInfo = _garrisonSlots[slot];

                slotInfo.count -= item.count;
                // A slot of 5 minus 3 keeps 2; minus 5 or more removes the slot, and the following
                // slots drop to one lower index.
                if (slotInfo.count <= 0)
                {
                    _garrisonSlots.RemoveAt(slot);
                }
                else
                {
                    _garrisonSlots[slot] = slotInfo;
                }
                
                _slotCount = _garrisonSlots.Count;
                _onRemoveUnit.Invoke(_objectId, slot, item);
            }
        }

        public void ChangeUnitTypeInSlot(GarrisonItemLevelCount item, int slotIndex)
        {
            if (slotIndex < _garrisonSlots.Count)
            {
                var slotItem = _garrisonSlots[slotIndex];
                // The previous contents are reported as the old value so listeners can return
                // them; the slot count does not change.
                _garrisonSlots[slotIndex] = item;
                
                _onSlotChangeType?.Invoke(_objectId, slotIndex, slotItem, item);
            }
        }

        public void DismissSlot(int slotIndex)
        {
            if (slotIndex < _garrisonSlots.Count)
            {
                var item = _garrisonSlots[slotIndex];
                _garrisonSlots.RemoveAt(slotIndex);
                _slotCount = _garrisonSlots.Count;
                // Dismissing a single slot is reported through REMOVE_UNIT with the whole slot
                // contents, the same event a partial removal uses.
                _onRemoveUnit?.Invoke(_objectId, slotIndex, item);
            }
        }
        
        /// <summary>
        /// unitId and unitLevel are not read; only the count is subtracted, and no event is raised.
        /// </summary>
        public void DestroyUnits(int slotIndex, int unitId, int unitLevel,  int unitCount)
        {
            if(_garrisonSlots.Count > slotIndex)
            {
                var slotInfo = _garrisonSlots[slotIndex];
                slotInfo.count -= unitCount;
                
                if (slotInfo.count <= 0)
                {
                    _garrisonSlots.RemoveAt(slotIndex);
                }
                else
                {
                    _garrisonSlots[slotIndex] = slotInfo;
                }

                _slotCount = _garrisonSlots.Count;
            }
        }
        
        public void Clear()
        {
            _garrisonSlots.Clear();
            _slotCount = 0;
        }
        
        public void DismissFullGarrison()
        {
            _slotCount = 0;
            // Listeners get the live list before it is cleared, so they must read it during the
            // call; a kept reference ends up empty.
            _onDismiss?.Invoke(_objectId, _garrisonSlots);
            _garrisonSlots.Clear();
        }
    }

    /// <summary>
    /// Value type, so elements read from GarrisonSlots are copies detached from the list.
    /// </summary>
    public struct GarrisonItemLevelCount
    {
        public int id;
        public int level;
        public int count;

        public GarrisonItemLevelCount(int id, int level, int count)
        {
            this.id = id;
            this.level = level;
            this.count = count;
        }
    }
}
