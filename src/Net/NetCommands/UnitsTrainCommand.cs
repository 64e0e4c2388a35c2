/*
 * Handles unit-training messages. After checking that the injected LocationModel and the payload
 * are non-null, it looks up LocationUnitTrainLogic on the current location, provided that location
 * exists, is initialized, is not IsSelf and has Logics.
 */
using Net.Summary;
using UnityEngine;
using Injection;
using Locations;
using Locations.Logics.Train;

namespace Net.NetCommands
{
    public class UnitsTrainCommand : INetCommand, INetCommand<UnitTrainSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(UnitTrainSummary data)
        {
            if (!IsDataValid(data))
                return;
            Location cLocation = _locationModel.Current;
            if (cLocation != null && cLocation.Initialized && !cLocation.IsSelf && cLocation.Logics != null)
            {
                LocationUnitTrainLogic trainLogic = cLocation.Logics.Get<LocationUnitTrainLogic>();
                if (trainLogic)
                {
                }
            }
        }

        /// <summary>
        /// Returns false for a null payload or when injection left _locationModel unset.
        /// </summary>
        private bool IsDataValid(UnitTrainSummary data)
        {
            return _locationModel != null && data != null;
        }
    }
}
