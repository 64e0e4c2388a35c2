/*
 * Revives killed units at the player's own, initialized location. It sends the revive request,
 * removes the pack from the killed-unit manager and adds it back to the unit pool. It returns
 * false when any of those conditions fails.
 */
using Common.Data;
using Locations;
using Locations.Managers;
using Locations.Logics.Train;

namespace Pirates.Managers.Actions
{
    public class ActionResurrectUnits : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private LocationModel _locationModel;

        private ItemLevelCount[] _resurrectPack;

        public ActionResurrectUnits(ItemLevelCount[] resurrcetPack)
        {
            _resurrectPack = resurrcetPack;
        }

        public override bool Do()
        {
            Location current = _locationModel.Current;
            // All three conditions must hold; otherwise no request is sent and nothing changes
            // locally.
            if (current != null && current.IsSelf && current.Initialized)
            {
                _serverRequest.unitsRevive(_resurrectPack);

                var killedUnitManager = current.Managers.Get<LocationKilledUnitManager>();
                killedUnitManager.RemoveKilledUnits(_resurrectPack);
                var unitPool = current.Logics.Get<LocationUnitPool>();
                unitPool.AddUnitPack(_resurrectPack);
                return true;
            }
            return false;
        }
    }
}
