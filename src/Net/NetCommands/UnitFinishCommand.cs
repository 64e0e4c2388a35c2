/*
 * Completes unit training through LocationUnitTrainLogic.FinishTrain when the current location is
 * initialized and IsSelf is false; the payload's fields are not read.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Net.Summary;

namespace Net.NetCommands
{
    public class UnitFinishCommand : INetCommand, INetCommand<UnitFinishSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(UnitFinishSummary data)
        {
            Location cLocation = _locationModel.Current;
            if (cLocation.Initialized && !cLocation.IsSelf)
                cLocation.Logics.Get<LocationUnitTrainLogic>().FinishTrain();
            
        }
    }
}
