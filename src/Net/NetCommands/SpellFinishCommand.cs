/*
 * When the current location is initialized and IsSelf is false, forwards the object id and spells
 * payload to SpellTrainLogic.Finish; otherwise the message is ignored.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Net.Summary;

namespace Net.NetCommands
{
    public class SpellFinishCommand : INetCommand, INetCommand<SpellFinishSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(SpellFinishSummary data)
        {
            Location cLocation = _locationModel.Current;
            if (cLocation.Initialized && !cLocation.IsSelf)
                cLocation.Logics.Get<SpellTrainLogic>().Finish(data.objectId, data.spells);
        }
    }
}
