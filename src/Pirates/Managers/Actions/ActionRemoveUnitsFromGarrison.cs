/*
 * Destroys units stationed in a garrison slot at the player's own location. It lowers the unit
 * pool, total alive units and unit count logics by the same unit id, level and count. It then
 * removes those units from the given object's slot in the garrison logic. It returns false when
 * there is no current location or the location is not the player's own.
 */
using Common.Data;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Types;

namespace Pirates.Managers.Actions
{
    public class ActionRemoveUnitsFromGarrison : ActionBase
    {
        [Injection.Inject] private global::Net.ServerRequest _serverRequest;

        [Injection.Inject] private LocationModel _locationModel;

        private int _objectId;
        private int _slotId;
        private int _unitId;
        private int _unitLevel;
        private int _unitCount;

        public ActionRemoveUnitsFromGarrison(int objectId, int slotId, int unitId, int unitLevel, int unitCount)
        {
            _objectId = objectId;
            _slotId = slotId;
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
                LocationGarrisonLogic locationGarrisonLogic = current.Logics.Get<LocationGarrisonLogic>();

                // All four calls take identical unit arguments so the tallies stay in step; for
                // example, id 3, level 1, count 5 lowers each by five of that unit.
                locationUnitPool.RemoveUnit(_unitId, _unitLevel, _unitCount);
                locationTotalAliveUnits.RemoveUnits(_unitId, _unitLevel, _unitCount);
                locationUnitCountLogic.RemoveUnits(_unitId, _unitLevel, _unitCount);
                locationGarrisonLogic.DestroyUnits(_objectId, _slotId, _unitId, _unitLevel, _unitCount);
                return true;
            }

            return false;
        }
    }
}
