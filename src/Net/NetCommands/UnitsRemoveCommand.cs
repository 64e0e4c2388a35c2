/*
 * Removes donated units from army camps on the current location when it is initialized and IsSelf
 * is false. Each payload entry first updates the camp data via IArmyCamp.Remove. It then takes up
 * to count matching unit objects off the building's ArmyCampUnitComponent and removes each one
 * from LocationUnitManager by its Id.
 */
using Common.Data;
using UnityEngine;
using Injection;
using Locations;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;

namespace Net.NetCommands
{
    public class UnitsRemoveCommand : INetCommand, INetCommand<UnitsRemoveDonatedSummary>
    {
        [Inject] 
        private LocationModel _locationModel;

        public void Execute(UnitsRemoveDonatedSummary data)
        {
            Location cLocation = _locationModel.Current;
            if (cLocation.Initialized && !cLocation.IsSelf)
                _removeUnits(data.units, cLocation);
        }
        
        
        private void _removeUnits(ObjectUnitLevelQuantity[] units, Location cLocation)
        {
            ArmyCampLogic armyCampLogic = cLocation.Logics.Get<ArmyCampLogic>();
            LocationBuildingManager locationBuildingManager = cLocation.Managers.Get<LocationBuildingManager>();
            LocationUnitManager locationUnitManager = cLocation.Managers.Get<LocationUnitManager>();

            if (armyCampLogic != null)
            {
                // units must be non-null, and an empty array removes nothing. An entry whose
                // objectId has no camp is skipped entirely, including its unit objects.
                foreach (ObjectUnitLevelQuantity quantity in units)
                {
                    IArmyCamp logic = armyCampLogic.GetById(quantity.objectId);
                    if (logic != null)
                    {
                        // The camp data is updated even when the building or its unit component is
                        // missing below, so removing the unit objects happens only where they can
                        // be found.
                        logic.Remove(quantity.id, quantity.count);
                        LocationBuilding locationBuilding = locationBuildingManager.Get(quantity.objectId);
                        if (locationBuilding)
                        {
                            ArmyCampUnitComponent unitComponent =
                                locationBuilding.GetComponent<ArmyCampUnitComponent>();
                            if (unitComponent)
                            {
                                // One unit is taken per iteration: a count of 3 makes three Remove
                                // calls, and any call that yields no unit fails the bool test and
                                // skips the manager. A count of 0 or less runs no iterations.
                                for (int i = 0; i < quantity.count; i++)
                                {
                                    LocationUnit locationUnit = unitComponent.Remove(quantity.id);
                                    if (locationUnit)
                                    {
                                        locationUnitManager.Remove(locationUnit.Id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
