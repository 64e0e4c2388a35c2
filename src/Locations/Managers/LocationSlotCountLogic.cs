/*
 * Tracks how many unit slots are in use across the unit pool and the garrison. It recomputes the
 * sum whenever either source raises its change event and broadcasts it through SLOT_COUNT_CHANGE.
 * The cap is read once in Initialize from the "max_garrison_slot_count" designation; int.Parse
 * throws if that value is not an integer.
 */
using System;
using Injection;
using Locations.Logics;
using Locations.Logics.Train;
using Records.Initialization;

namespace Locations.Managers
{
    public class LocationSlotCountLogic : LocationLogic
    {
        private readonly OneListener<int> _onSlotCountChange = new OneListener<int>();

        [Inject]
        private LocationUnitPool _unitPool;

        [Inject]
        private LocationGarrisonLogic _garrisonLogic;

        [Inject]
        private DesignationsRecordMap _designationsRecordMap;

        public event Action<int> SLOT_COUNT_CHANGE
        {
            add { _onSlotCountChange.Add(value); }
            remove { _onSlotCountChange.Remove(value); }
        }

        public int _totalSlotCount;
        public int _maxSlotCount;

        protected override void Initialize()
        {
            base.Initialize();

            _maxSlotCount = int.Parse(_designationsRecordMap.GetDesignationById("max_garrison_slot_count").value);

            _unitPool.POOL_CHANGE += OnChange;
            _garrisonLogic.CHANGE += OnChange;
        }

        public int MaxSlotCount
        {
            get { return _maxSlotCount; }
        }

        public int TotalSlotCount
        {
            get { return _totalSlotCount; }
        }

        private void OnChange()
        {
            // The total is recomputed from both sources on each change rather than adjusted by
            // deltas. For example, 6 pool slots plus 4 garrison slots gives 10, whichever side
            // fired. Until the first change event, the total stays 0.
            var total = 0;
            total += _unitPool.TotalPoolSlots;
            total += _garrisonLogic.TotalGarrisonSlots;
            _totalSlotCount = total;

            _onSlotCountChange.Invoke(_totalSlotCount);
        }

        public override void Dispose()
        {
            base.Dispose();

            _unitPool.POOL_CHANGE -= OnChange;
            _garrisonLogic.CHANGE -= OnChange;
        }
    }
}
