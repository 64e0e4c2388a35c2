/*
 * Adds a pack of units granted by a thing to the current location, but only when that location is
 * IsSelf. The same pack goes in turn to the location's unit pool, its unit-count logic and its
 * alive-unit total, so all three record the same addition.
 */
using Common;
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;


namespace Pirates.Managers.Actions
{
    public class ActionAddUnitsFromThing : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;

        private ItemLevelCount[] _addUnitsPack;

        public ActionAddUnitsFromThing(ItemLevelCount[] unitsPack)
        {
            _addUnitsPack = unitsPack;
        }

        public override bool Do()
        {
            Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                LocationTotalAliveUnits aliveUnits = location.Logics.Get<LocationTotalAliveUnits>();
                LocationUnitCountLogic unitCountLogic = location.Logics.Get<LocationUnitCountLogic>();

                LocationUnitPool locationUnitPool = location.Logics.Get<LocationUnitPool>();
                locationUnitPool.AddUnitPack(_addUnitsPack);

                unitCountLogic.AddUnitsFromThing(_addUnitsPack);
                aliveUnits.AddUnitsFromThing(_addUnitsPack);
                return true;
            }

            // When the current location is not IsSelf, no logic is touched and Do returns false.
            return false;
        }
    }
}
