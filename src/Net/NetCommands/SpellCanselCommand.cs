/*
 * Removes spell-training progress on the current location when it is initialized and IsSelf is
 * false. It passes the object id, spell id, quantity and remaining time to SpellTrainLogic.Remove
 * with a final true flag.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Net.Summary;

namespace Net.NetCommands
{
    public class SpellCanselCommand : INetCommand, INetCommand<SpellCancelSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(SpellCancelSummary data)
        {
            Location cLocation = _locationModel.Current;
            if (cLocation.Initialized && !cLocation.IsSelf)
                cLocation.Logics.Get<SpellTrainLogic>().Remove(data.objectId, data.spellId, data.quantity, data.remainingTime, true);
            
        }
    }

}
