/*
 * Builds the troop slots of one march before it is sent. It sums the location's units that suit
 * the march type, lets the caller add, edit and remove slots, and keeps each slot's count within
 * the units on hand and the march capacity. Resume must run first: it subscribes to location,
 * hero, fight and loading events and computes the unit totals that the slot methods read, and
 * Dispose undoes those subscriptions. Each slot change runs CalculateAvailableUnits and then
 * CalculateChangedSlots, which trims overfull slots, drops slots marked for removal and re-sorts
 * the list by train position. Speed, Time, Carrying and the slot limit are derived on each read
 * from unit records, buffs and designations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Locations.PathSearchers;
using Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Types;
using Records;

namespace Map
{
	public class UserMarchFactory : IDisposable, IUserMarchFactory
    {
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private UnitRecordMap _unitRecordMap;
        [Inject]
        private BuffManager _buffManager;
        [Inject]
        private MapUserMarchManager _userMarchManager;
        [Inject]
        private MapUserManager _mapUserManager;
        [Inject]
        private Records.Initialization.DesignationsRecordMap _designationsRecordMap;
        [Inject]
        private HeroManager _heroManager;
        [Inject]
        private MapManager _mapManager;
        [Inject]
        private MapHeroManager _mapHeroManager;
        [Inject]
        private MapGridManager _mapGridManager;
        [Inject]
        private MapDepositRecordMap _depositRecordMap;
        [Inject]
        private ActiveFightsManager _activeFightsManager;

        /// <summary>
        /// Backs the CHANGE event, raised by Pause and again by Resume once the factory is ready.
        /// </summary>
        private readonly OneListener _changeListener = new OneListener();

        public event Action CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }

        /// <summary>
        /// Raised on every fights-manager base-in-battle event, but on location loading only when
        /// the cached flag actually flips.
        /// </summary>
        private readonly OneListener _userBaseInBattleListener = new OneListener();

        public event Action SELFT_BASE_IN_BATTLE
        {
            add { _userBaseInBattleListener.Add(value); }
            remove { _userBaseInBattleListener.Remove(value); }
        }

        /// <summary>
        /// Slot events carry the slot's stable index, not its position in the list.
        /// </summary>
        private readonly OneListener<int> _slotCountChangedListener = new OneListener<int>();

        public event Action<int> SLOT_COUNT_CHANGED
        {
            add { _slotCountChangedListener.Add(value); }
            remove { _slotCountChangedListener.Remove(value); }
        }

        /// <summary>
        /// Raised from CalculateChangedSlots for each slot marked for removal, before that slot
        /// leaves the list.
        /// </summary>
        private readonly OneListener<int> _slotRemoveListener = new OneListener<int>();
        public event Action<int> SLOT_REMOVE
        {
            add { _slotRemoveListener.Add(value); }
            remove { _slotRemoveListener.Remove(value); }
        }

        /// <summary>
        /// Raised by AddSlot with the new index, before the availability recalculation runs.
        /// </summary>
        private readonly OneListener<int> _slotAddListener = new OneListener<int>();

        public event Action<int> SLOT_ADD
        {
            add { _slotAddListener.Add(value); }
            remove { _slotAddListener.Remove(value); }
        }

        /// <summary>
        /// Raised only by MapHeroManagerOnChange when the hero flag is moved to follow
        /// availability; the Hero setter itself raises nothing.
        /// </summary>
        private readonly OneListener _heroChangedListener = new OneListener();

        public event Action HERO_CHANGED
        {
            add { _heroChangedListener.Add(value); }
            remove { _heroChangedListener.Remove(value); }
        }

        private readonly MarchType _marchType;
        private readonly Point _targetCoords;

        /// <summary>
        /// Units of each id and level still free after slot counts are subtracted; only entries
        /// with a positive count are kept, so a failed lookup means zero.
        /// </summary>
        private ItemLevelCount[] _availableUnits;
        /// <summary>
        /// Units on the location that suit this march type, merged by id and level; only
        /// CalculateTotalUnits rebuilds it, so it is null until Resume runs.
        /// </summary>
        private ItemLevelCount[] _totalUnits;

        /// <summary>
        /// Still holds slots marked for removal until CalculateChangedSlots purges them, and is
        /// re-sorted by train position after each recalculation.
        /// </summary>
        private List<MarchSlot> _slots;
        private Location _location;

        public Location Location { get { return _location; } }

        /// <summary>
        /// The player's choice; read it through Hero, which also checks availability.
        /// </summary>
        private bool _hero;
        /// <summary>
        /// Availability seen at the last hero event, used to spot the hero coming back.
        /// </summary>
        private bool _heroAvailable;
        /// <summary>
        /// Army camp size last seen; a building upgrade triggers a recalculation only when this
        /// differs.
        /// </summary>
        private int _totalSize;

        /// <summary>
        /// Next slot index; it only grows, so indexes stay unique for the factory's life, even
        /// across RestoreSlots.
        /// </summary>
        private int _index;
        /// <summary>
        /// Snapshot taken by SaveSlots; null when nothing is saved.
        /// </summary>
        private List<MarchSlot> _saveSlots;
        private bool _userBaseInBattle;

        /// <summary>
        /// Subscribes to nothing and computes no units; Resume must follow before any slot method
        /// is used.
        /// </summary>
        public UserMarchFactory(Location location, MarchType marchType, Point targetCoords)
        {
            _marchType = marchType;
            _location = location;
            _targetCoords = targetCoords;

            _slots = new List<MarchSlot>();
        }

        /// <summary>
        /// True from the end of Resume until Pause.
        /// </summary>
        public bool Ready { get; private set; }

        public void Pause()
        {
            // Clears Ready and notifies only; subscriptions stay in place until Dispose.
            Ready = false;
            OnChange();
        }

        public void SaveSlots()
        {
            // Stores copies, so later edits to the live slots do not reach the snapshot.
            _saveSlots = new List<MarchSlot>(_slots.Select(s => s.Copy()));
        }

        public void RestoreSlots()
        {
            // Restoring works once: the snapshot replaces the live list and is dropped, so a
            // second restore without a new save does nothing. CalculateAll then clamps the
            // restored counts to the units now on hand.
            if (_saveSlots != null)
            {
                _slots = _saveSlots;
                _saveSlots = null;
                CalculateAll();
            }
        }

        public void ClearSavedSlots()
        {
            _saveSlots = null;
        }

        /// <summary>
        /// Called both at start and again on every change to the unit pool. In either case it
        /// subscribes its handlers again; the listeners keep each handler once, so one Dispose
        /// undoes them.
        /// </summary>
        public void Resume(Location location, bool newFactory)
        {
            _location = location;
            _location.Get<LocationUnitCountLogic>().CHANGE += OnPoolChange;
            _totalSize = _location.Get<ArmyCampLogic>().TotalSize;
            _location.Get<LocationUpgradeLogic>().CHANGE += LocationBuildingUpgradeChange;
            _activeFightsManager.USER_BASE_IN_BATTLE += ActiveFightsManagerOnUserBaseInBattle;
            _mapHeroManager.CHANGE += MapHeroManagerOnChange;
            _locationModel.Loading += LocationModelLocationLoaded;

            // Totals must exist before UpdateSlots runs, because it clones and reads _totalUnits.
            CalculateAll();

            UpdateSlots();
            // Only a new factory takes the hero by default; a pool refresh keeps the player's
            // choice.
            if(newFactory) Hero = HeroAvailable;
            // Snapshot that MapHeroManagerOnChange compares against to spot the hero returning.
            _heroAvailable = HeroAvailable;
            Ready = true;
            OnChange();
        }

        private void ActiveFightsManagerOnUserBaseInBattle()
        {
            _userBaseInBattle = _activeFightsManager.UserBaseInBattle;
            _userBaseInBattleListener.Invoke();
        }

        private void LocationModelLocationLoaded(Location location)
        {
            bool userBaseInBattle = _locationModel.UserBaseInBattle;
            if (_userBaseInBattle != userBaseInBattle)
            {
                _userBaseInBattle = userBaseInBattle;
                _userBaseInBattleListener.Invoke();
            }
        }

        /// <summary>
        /// Reconciles slots with the latest totals. Each unit type on hand keeps one slot with its
        /// count clamped to the total, a new type gets an empty slot, and slots whose type is gone
        /// or at zero are removed. Example: totals {A:5, B:3} and slots {A:8, C:2} give A clamped
        /// to 5, a new B slot with 0, and C removed.
        /// </summary>
        private void UpdateSlots()
        {
            List<int> newIndexes = new List<int>();
            ItemLevelCount[] totalUnits = (ItemLevelCount[]) _totalUnits.Clone();
            foreach (ItemLevelCount unit in totalUnits)
            {
                // Only the first slot of a type is recorded in newIndexes; any other slot of that
                // type is removed by the loop below.
                MarchSlot slot = Slots.FirstOrDefault(s => s.id == unit.id && s.level == unit.level);
                if (slot != null)
                {
                    if (slot.count > unit.count)
                    {
                        slot.count = unit.count;
                    }

                    if (unit.count <= 0)
                    {
                        RemoveSlot(slot.index);
                    }
                    else
                    {
                        newIndexes.Add(slot.index);
                    }
                }
                else if (unit.count > 0)
                {
                    newIndexes.Add(AddSlot(unit.id, unit.level, 0));
                }
            }

            // Copied first because RemoveSlot ends in CalculateChangedSlots, which removes from
            // _slots, and changing a List while Slots enumerates it throws.
            List<MarchSlot> oldSlots = new List<MarchSlot>(Slots);
            foreach (MarchSlot slot in oldSlots)
            {
                if (!newIndexes.Contains(slot.index))
                {
                    RemoveSlot(slot.index);
                }
            }
        }

        private void MapHeroManagerOnChange()
        {
            // The flag only changes when it disagrees with availability, and is turned on only
            // when the hero has just come back, so a player's choice to leave him out stands.
            // Otherwise HERO_CHANGED would fire on every hero manager event.
            if (Hero && !HeroAvailable)
            {
                Hero = false;
                _heroChangedListener.Invoke();
            }
            else if (!Hero && HeroAvailable && !_heroAvailable)
            {
                Hero = true;
                _heroChangedListener.Invoke();
            }
            _heroAvailable = HeroAvailable;
        }

        private void LocationBuildingUpgradeChange(int i)
        {
            // Runs on any upgrade but recalculates only when the army camp size has changed.
            int totalSize = _location.Get<ArmyCampLogic>().TotalSize;
            if (totalSize != _totalSize)
            {
                _totalSize = totalSize;
                CalculateAll();
            }
        }

        public bool Hero
        {
            // Reads false whenever the hero is unavailable, whatever was chosen; setting true
            // while he is unavailable stores false, so the choice is not kept for his return.
            get { return _hero && HeroAvailable; }
            set
            {
                if (HeroAvailable)
                {
                    _hero = value;
                }
                else
                {
                    _hero = false;
                }
            }
        }

        public bool HeroAvailable
        {
            get
            {
                return _mapHeroManager.HeroAvailable;
            }
        }

        public int TotalCapacity
        {
            get
            {
                // The base is the Marquee building's capacity; the march Capacity buff, which is
                // given the Hero flag, scales it to an int.
                float capaciry = _location.Get<LocationBuffManager>().GetBuildingCapacity(BuildingType.Marquee);
                BuffValue value = _buffManager.GetBuffValue(Hero, GameObjectType.March, GameActionType.Undefined, BuffType.Capacity);
                int totalCapacity = value.CalculateToInt(capaciry);
                return totalCapacity;
            }
        }

        public int Capacity
        {
            get
            {
                // Sums every entry in _slots, including ones marked for removal that are still
                // waiting to be purged.
                int capacity = 0;
                foreach (MarchSlot slot in _slots)
                {
                    capacity += slot.count;
                }

                return capacity;
            }
        }

        public int AvailableCapacity
        {
            // Goes negative if TotalCapacity drops below the units already placed.
            get { return TotalCapacity - Capacity; }
        }

        public int GetMaxUnitCountByCapacity(int id, int level)
        {
            // Bounded by both free capacity and free units; for example, 50 free units with 20
            // capacity left gives 20. Unit types with nothing free give 0.
            ItemLevelCount unitCount = _availableUnits.FirstOrDefault(u => u.id == id && u.level == level);
            if (unitCount != null)
            {
                int availableCapacity = AvailableCapacity;
                return Math.Min(availableCapacity, unitCount.count);
            }

            return 0;
        }

        public int GetAvailableUnitCount(int id, int level)
        {
            ItemLevelCount unitCount = _availableUnits.FirstOrDefault(u => u.id == id && u.level == level);

            if (unitCount != null)
            {
                return unitCount.count;
            }

            return 0;
        }

        public int AddSlot(int id, int level, int count)
        {
            // The count is stored as given, without checking it; the recalculation that follows
            // trims it through overCount or marks the slot for removal.
            int index = _index++;
            MarchSlot slot = new MarchSlot {index = index, id = id, level = level, count = count};
            _slots.Add(slot);
            _slotAddListener.Invoke(index);
            CalculateAvailableUnits();
            CalculateChangedSlots();
            return index;
        }

        public bool RemoveSlot(int index)
        {
            // Marks rather than removes: the count goes to zero so the units become free, then
            // CalculateChangedSlots raises SLOT_REMOVE and purges the slot. Returns false when no
            // slot has that index.
            MarchSlot slot = Get(index);
            if (slot != null)
            {
                slot.count = 0;
                slot.markToRemove = true;
                CalculateAvailableUnits();
                CalculateChangedSlots();
                return true;
            }

            return false;
        }

        public int EditSlot(int index, int count)
        {
            // The index must name a current slot, since the result of Get is used directly. The
            // return value depends on the path taken below.
            MarchSlot slot = Get(index);
            int thisCount = slot.count;
            ItemLevelCount unitCount = _availableUnits.FirstOrDefault(s => s.id == slot.id && s.level == slot.level);
            // When the requested count equals the current one, this free count for the unit type
            // is what gets returned.
            int remainCount = unitCount != null ? unitCount.count : 0;

            if (slot.count != count)
            {
                // Lowering, or equal: the result is the number of units freed, for example 8 to 5
                // returns 3.
                if (thisCount >= count)
                {
                    slot.count = count;
                    CalculateAvailableUnits();
                    CalculateChangedSlots();
                    remainCount = thisCount - count;
                }
                else if (unitCount != null)
                {
                    if (count < slot.count)
                    {
                        slot.count = count;
                        remainCount = unitCount.count + (slot.count - count);
                    }
                    else
                    {
                        // Raising: the increase is capped by free units and capacity, and the
                        // result is what is left of that cap. Example: slot 5, 10 free, 4 capacity
                        // left, asking 12 gives cap 4, adds 4, slot 9, returns 0; asking 7 instead
                        // adds 2 and returns 2.
                        int capacity = GetMaxUnitCountByCapacity(slot.id, slot.level);
                        int maxcount = Math.Min(unitCount.count, capacity);
                        int addCount = count - thisCount;
                        if (addCount > maxcount)
                        {
                            addCount = maxcount;
                        }
                        remainCount = Math.Max(0, maxcount - addCount);
                        slot.count = thisCount + addCount;
                    }

                    CalculateAvailableUnits();
                    CalculateChangedSlots();
                }
                else
                {
                    // No free units of this type: the slot stays unchanged and the result is the
                    // shortfall.
                    remainCount = count - thisCount;
                }

                // SLOT_COUNT_CHANGED fires only if the count really moved, since a capped raise
                // can leave it as it was.
                if (thisCount != slot.count)
                {
                    _slotCountChangedListener.Invoke(index);
                }
            }

            return remainCount;
        }

        public MarchSlot Get(int index)
        {
            return _slots.FirstOrDefault(s => s.index == index);
        }

        public int GetTotalUnitCount(int unitId, int unitLevel)
        {
            ItemLevelCount totalCount = _totalUnits.FirstOrDefault(s => s.id == unitId && s.level == unitLevel);
            if (totalCount != null)
            {
                return totalCount.count;
            }

            return 0;
        }

        public int GetTotalUnitCountBySlot(int slotIndex)
        {
            // The index must name a current slot, because the result of Get is read directly.
            MarchSlot slot = Get(slotIndex);
            return GetTotalUnitCount(slot.id, slot.level);
        }

        public void SetEmpty()
        {
            // Iterates a copy because the recalculation inside EditSlot may remove from _slots and
            // re-sort it.
            foreach (MarchSlot slot in Slots.ToList())
            {
                EditSlot(slot.index, 0);
            }
        }

        /// <summary>
        /// Fills slots in their sorted order, so earlier slots take capacity first. For example,
        /// with 10 capacity left and 8 free each for A then B, A gets +8 and B gets +2.
        /// </summary>
        public void SetFull()
        {
            foreach (MarchSlot slot in Slots.ToList())
            {
                ItemLevelCount unitCount = _availableUnits.FirstOrDefault(s => s.id == slot.id && s.level == slot.level);
                if (unitCount != null)
                {
                    int needMax = Math.Min(GetMaxUnitCountByCapacity(unitCount.id, unitCount.level), unitCount.count);
                    EditSlot(slot.index, slot.count + needMax);
                }
            }
        }

        public IEnumerable<MarchSlot> Slots
        {
            // Hides slots marked for removal by filtering the live list lazily on each
            // enumeration.
            get { return _slots.Where(s => !s.markToRemove); }
        }

        public int SlotCount
        {
            get { return _slots.Count(s => !s.markToRemove); }
        }

        public ItemLevelCount[] AvailableUnits
        {
            get { return _availableUnits; }
        }

        public int AvailableUnitsCount
        {
            get { return _availableUnits.Sum(u => u.count); }
        }

        public int SlotUnitsCount
        {
            get { return Slots.Sum(u => u.count); }
        }

        public bool HasAvailableUnits
        {
            get { return _availableUnits.Sum(u => u.count) > 0; }
        }

        public bool HasTotalUnits
        {
            get { return _totalUnits.Sum(u => u.count) > 0; }
        }

        public bool CanAddSlot
        {
            // All four must hold: below the slot limit, suitable units on the location, some of
            // them still free, and capacity left.
            get { return SlotCount < TotalSlots && HasTotalUnits && HasAvailableUnits && AvailableCapacity > 0; }
        }

        public bool UserBaseInBattle
        {
            get { return _locationModel.UserBaseInBattle; }
        }

        public bool NeedTroops
        {
            get { return !HasTotalUnits; }
        }

        public bool CanSendMarch
        {
            get
            {
                if (_marchType == MarchType.Scouting)
                {
                    return HasTotalUnits && SlotUnitsCount > 0;
                }
                else
                {
                    return HasTotalUnits && SlotUnitsCount > 0;
                }
            }
        }

        public Point From
        {
            get { return _mapUserManager.Coords; }
        }

        public Point To
        {
            get { return _targetCoords; }
        }

        public float Time
        {
            // Distance from From to To divided by Speed, then the march Time buff for this march
            // type; 0 when there is no speed.
            get
            {
                float speed = Speed;

                if (speed <= 0)
                {
                    return 0;
                }

                float distance = _mapManager.Distance(From, To);

                float time = distance / speed;
                time = _buffManager.GetBuffValue(Hero, GameObjectType.March, GameActionType.Move, 
                    BuffType.Time, (int) _marchType).Calculate(time);
                return time;
            }
        }

        public int Carrying
        {
            // Each slot with units adds its unit's level capacity, buffed per unit id, times its
            // count; unknown unit ids add nothing.
            get
            {
                if (SlotCount == 0) return 0;

                float totalCarrying = 0;
                foreach (MarchSlot slot in _slots)
                {
                    if (slot.count > 0 && _unitRecordMap.GetById(slot.id) != null)
                    {
                        float carrying = _unitRecordMap.GetById(slot.id).GetLevelInfo(slot.level).capacity;
                        carrying = _buffManager.GetBuffValue(Hero, GameObjectType.Unit, GameActionType.Undefined, 
                            BuffType.Capacity, slot.id).Calculate(carrying);
                        totalCarrying += carrying * slot.count;
                    }
                }

                MapCell cell = _mapGridManager.User.Get(To);
                // When the target is a deposit whose record has resourceId 1, the total is divided
                // by 1000 before rounding, so 25400 becomes the rounded 25.4.
                if (cell != null && cell.Type == MapCellType.Deposit)
                {
                    MapDepositRecord record = _depositRecordMap.Get(cell.GetData<MapDeposit>().id);
                    if (record != null && record.resourceId == 1)
                    {
                        return MathHelper.Round(totalCarrying / 1000);
                    }
                }

                return MathHelper.Round(totalCarrying);
            }
        }

        public float Speed
        {
            // Takes the slowest marchSpeed among slots with units, applies the march Speed buff,
            // then divides by 3600; for example, a buffed 7200 returns 2.
            get
            { 
                if (SlotCount == 0) return 0;

                float minSpeed = float.MaxValue;
                foreach (MarchSlot slot in _slots)
                {
                    if (slot.count > 0)
                    {
                        minSpeed = (float) Math.Min(minSpeed, _unitRecordMap.GetById(slot.id).GetLevelInfo(slot.level).marchSpeed);
                    }
                }
                minSpeed = _buffManager.GetBuffValue(Hero, GameObjectType.March, GameActionType.Move, 
                    BuffType.Speed, (int) _marchType).Calculate(minSpeed);
                return minSpeed / 60f / 60f;
            }
        }

        public int TotalSlots
        {
            get {
                // The slot limit comes from a designation chosen by march type: one key for
                // AttackUnits, one for Assault and one for all others.
                switch (MarchType)
                {
                    case MarchType.AttackUnits:
                        return _designationsRecordMap.GetDesignationValueById("max_slots_multy_march_support", 20);
                    case MarchType.Assault:
                        return _designationsRecordMap.GetDesignationValueById("max_slots_multy_march_initiator", 20);

                    default:
                        return _designationsRecordMap.GetDesignationValueById("max_slots_single_march", 20);
                }
            }
        }

        public MarchType MarchType
        {
            get { return _marchType; }
        }

        public bool IsFightMarch
        {
            get { return _marchType == MarchType.Fight || _marchType == MarchType.Scouting || _marchType == MarchType.Assault; }
        }

        public void Dispose()
        {
            // Must match the subscriptions made in Resume. One Dispose undoes any number of
            // Resume calls.
            _location.Get<LocationUnitCountLogic>().CHANGE -= OnPoolChange;
            _location.Get<LocationUpgradeLogic>().CHANGE -= LocationBuildingUpgradeChange;
            _mapHeroManager.CHANGE -= MapHeroManagerOnChange;
            _locationModel.Loading -= LocationModelLocationLoaded;
            _activeFightsManager.USER_BASE_IN_BATTLE -= ActiveFightsManagerOnUserBaseInBattle;
            _userBaseInBattle = false;
        }

        private void CalculateAll()
        {
            // Order matters: availability needs fresh totals, and CalculateChangedSlots applies
            // the overCount and removal marks that the availability pass sets.
            CalculateTotalUnits();
            CalculateAvailableUnits();
            CalculateChangedSlots();
        }

        private void CalculateChangedSlots()
        {
            foreach (MarchSlot slot in _slots)
            {
                // Events fire before the purge below, so handlers can still find the slot through
                // Get.
                if (slot.markToRemove)
                {
                    _slotRemoveListener.Invoke(slot.index);
                }
                else if (slot.overCount > 0)
                {
                    // Trims an overfull slot by the excess found in CalculateAvailableUnits and
                    // clears that marker.
                    slot.count -= slot.overCount;
                    slot.count = Math.Max(0, slot.count);
                    slot.overCount = 0;
                    _slotCountChangedListener.Invoke(slot.index);
                }
            }
            int indexToRemove;
            // Removes by position one at a time, searching again after each removal.
            while ((indexToRemove = _slots.FindIndex(s => s.markToRemove)) != -1)
            {
                _slots.RemoveAt(indexToRemove);
            }

            // Positions shift with each sort; Get and the slot events rely on stable indexes
            // instead.
            _slots.Sort(new ComparerTrainPosition<MarchSlot>(_unitRecordMap));
        }

        /// <summary>
        /// Subtracts slot counts from each total in list order. The slot that pushes a total below
        /// zero gets the excess as overCount, and is marked for removal if that covers its whole
        /// count. Example: a total of 10 with slots of 6 and 7 gives the second slot overCount 3,
        /// so it is later trimmed to 4.
        /// </summary>
        private void CalculateAvailableUnits()
        {
            List<ItemLevelCount> availableUnits = new List<ItemLevelCount>();
            foreach (ItemLevelCount totalUnit in _totalUnits)
            {
                ItemLevelCount unit = totalUnit.Copy();
                foreach (MarchSlot slot in _slots)
                {
                    if (slot.id == totalUnit.id && slot.level == totalUnit.level)
                    {
                        unit.count -= slot.count;
                        if (unit.count < 0)
                        {
                            slot.overCount = -unit.count;
                            if (slot.overCount >= slot.count)
                            {
                                slot.markToRemove = true;
                            }
                            unit.count = 0;
                        }
                    }
                }
                if (unit.count > 0)
                {
                    availableUnits.Add(unit);
                }
            }
            _availableUnits = availableUnits.ToArray();
        }

        private void CalculateTotalUnits()
        {
            // Sums the location's collection into one entry per id and level, keeping only units
            // that UnitByMarchType accepts.
            List<ItemLevelCount> units = new List<ItemLevelCount>();
            foreach (ItemLevelCount item in _location.Get<LocationUnitCountLogic>().Collection)
            {
                if (UnitByMarchType(item))
                {
                    // For DefenceUnits, utKeeker entries pass the filter but never match here, so
                    // each is added as its own entry.
                    int index = units.FindIndex(s => EqualsUnit(s, item));
                    if (index == -1)
                    {
                        units.Add(item.Copy());
                    }
                    else
                    {
                        units[index].count += item.count;
                    }
                }
            }
            _totalUnits = units.ToArray();
        }

        private bool EqualsUnit(ItemLevelCount left, ItemLevelCount right)
        {
            // Matches by id and level only among the kind of unit this march takes: utKeeker units
            // for Scouting, all others otherwise.
            if (_marchType == MarchType.Scouting)
            {
                if (_unitRecordMap.GetById(right.id).type == UnitType.utKeeker)
                {
                    return left.id == right.id && left.level == right.level;
                }

                return false;
            }
            else
            {
                if (_unitRecordMap.GetById(right.id).type != UnitType.utKeeker)
                {
                    return left.id == right.id && left.level == right.level;
                }

                return false;
            }
        }

        private bool UnitByMarchType(ItemCount unit)
        {
            // Unit ids without a record are always rejected. DefenceUnits takes every known unit,
            // Scouting only utKeeker units, and other types everything else.
            if (_unitRecordMap.GetById(unit.id) == null)
            {
                return false;
            }

            if (_marchType == MarchType.DefenceUnits)
            {
                return true;
            }

            if (_marchType == MarchType.Scouting)
            {
                return _unitRecordMap.GetById(unit.id).type == UnitType.utKeeker;
            }

            return _unitRecordMap.GetById(unit.id).type != UnitType.utKeeker;
        }

        private void OnPoolChange()
        {
            // A pool change reruns Resume without the new-factory flag. That recomputes totals and
            // reconciles slots but leaves the hero choice as it was.
            Resume(_location, false);
        }
        
        private void OnSlotChange(int index)
        {
            _slotCountChangedListener.Invoke(index);
        }

        private void OnChange()
        {
            _changeListener.Invoke();
        }

        public ItemLevelCount[] ToArray()
        {
            // Exports only slots with positive counts, in sorted order, as new id, level and count
            // entries.
            List<ItemLevelCount> data = new List<ItemLevelCount>(_slots.Count(s => !s.markToRemove && s.count > 0));
            foreach (MarchSlot slot in Slots.Where(s => !s.markToRemove && s.count > 0))
            {
                data.Add(new ItemLevelCount(slot.id, slot.level, slot.count));
            }

            return data.ToArray();
        }
    }
}
