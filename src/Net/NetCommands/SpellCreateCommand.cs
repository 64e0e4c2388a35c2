/*
 * Adds a spell-training entry to the current location's SpellTrainLogic, unless the location is
 * uninitialized or IsSelf is true.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Net.Summary;

namespace Net.NetCommands
{
    public class SpellCreateCommand : INetCommand, INetCommand<SpellCreateSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(SpellCreateSummary data)
        {
            Location cLocation = _locationModel.Current;
            if (!cLocation.Initialized || cLocation.IsSelf) 
                return;
            // remainingTime is scaled by 1000 before the call, so 12 arrives as 12000; the cancel
            // handler passes its remainingTime as received.
            cLocation.Logics.Get<SpellTrainLogic>().
                Add(data.objectId, data.spellId, data.quantity, data.queuePosition, data.remainingTime * 1000, true);
        }
    }

}
