/*
 * Removes units of one id and level from the player's own location. It lowers the unit pool, total
 * alive units and unit count logics by the same count, and no garrison slot is involved. It
 * returns false when there is no current location or it is not the player's own.
 */
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Common.Data;

namespace Pirates.Managers.Actions
{
    public class ActionRemoveUnitsFromPool : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private LocationModel _locationModel;

        private ItemLevelCount _removeUnits;

        private int _unitId;
        private int _unitLevel;
        private int _unitCount;


        public ActionRemoveUnitsFromPool(int unitId, int unitLevel, int unitCount)
        {
            _unitId = unitId;
            _unitLevel = unitLevel;
            _unitCount = unitCount;
        }

        public override bool Do()
        {
            Location current = _locationModel.Current;
            if (current != null && current.IsSelf)
            {
                LocationUnitPool locationUnitPool = current.Logics.Get<LocationUnitPool>();
                LocationTotalAliveUnits locationTotalAliveUnits = current.Logics.Get<LocationTotalAliveUnits>();
                LocationUnitCountLogic locationUnitCountLogic = current.Logics.Get<LocationUnitCountLogic>();

                // The three removals receive the same arguments so the pool and both counters stay
                // consistent with one another.
                locationUnitPool.RemoveUnit(_unitId, _unitLevel, _unitCount);
                locationTotalAliveUnits.RemoveUnits(_unitId, _unitLevel, _unitCount);
                locationUnitCountLogic.RemoveUnits(_unitId, _unitLevel, _unitCount);
                return true;
            }
            return false;
        }
    }
}
