/*
 * Rebuilds the user location's unit state from a UnitSummary. It looks up eight unit-related logic
 * and manager objects and feeds each one its slice of the payload: alive totals, pool, counts,
 * wounded, killed, treatment, training and garrisons. It targets LocationModel.User, not Current,
 * and does not test Initialized or IsSelf.
 */
using UnityEngine;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Net.Summary;

namespace Net.NetCommands
{
    public class UnitsCommand : INetCommand, INetCommand<UnitSummary>
    {
        [Inject] 
        private LocationModel _locationModel;

        public void Execute(UnitSummary data)
        {
            Location cLocation = _locationModel.User;
            // Unity's null check also treats destroyed objects as null.
            if (cLocation != null)
            {
                // These lookups are used without null checks, so each object must exist on the
                // user location, and data and data.owned must be non-null, or the calls below
                // throw.
                LocationTotalAliveUnits totalAliveUnits = cLocation.Logics.Get<LocationTotalAliveUnits>();
                LocationUnitPool unitPool = cLocation.Logics.Get<LocationUnitPool>();
                LocationUnitCountLogic unitCountLogic = cLocation.Logics.Get<LocationUnitCountLogic>();
                LocationWoundedUnitManager woundedUnitsLogic = cLocation.Managers.Get<LocationWoundedUnitManager>();
                LocationKilledUnitManager killedUnitsLogic = cLocation.Managers.Get<LocationKilledUnitManager>();
                LocationUnitTreatmentLogic treatmentLogic = cLocation.Logics.Get<LocationUnitTreatmentLogic>();
                LocationUnitTrainLogic trainLogic = cLocation.Logics.Get<LocationUnitTrainLogic>();
                LocationGarrisonLogic locationGarrisonLogic = cLocation.Logics.Get<LocationGarrisonLogic>();

                totalAliveUnits.Parce(data.owned.totalAlive);
                unitPool.Parce(data.owned.inPool);
                // The in-pool data feeds both the pool and this count logic, and the garrisons
                // also feed the garrison logic parsed last.
                unitCountLogic.Parce(data.owned.inPool, data.garrisons);
                woundedUnitsLogic.Parce(data.owned.wounded);
                killedUnitsLogic.Parce(data.owned.killed);
                treatmentLogic.UpdateTreatUnitsPack(data.owned.treating);
                trainLogic.UpdateTrainUnitPack(data.owned.training);
                locationGarrisonLogic.Parse(data.garrisons);
            }
        }
    }
}
