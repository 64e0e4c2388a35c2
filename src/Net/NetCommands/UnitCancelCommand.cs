/*
 * Cancels unit training through LocationUnitTrainLogic.CancelTrain when the current location is
 * initialized and IsSelf is false; the payload's fields are not read.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Net.Summary;

namespace Net.NetCommands
{
    public class UnitCancelCommand : INetCommand, INetCommand<UnitCancelSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(UnitCancelSummary data)
        {
            Location cLocation = _locationModel.Current;
            if (cLocation.Initialized && !cLocation.IsSelf)
                cLocation.Logics.Get<LocationUnitTrainLogic>().CancelTrain();
        }
    }
}
