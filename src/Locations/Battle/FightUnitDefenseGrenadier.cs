/*
 * Ground defender that behaves exactly like FightUnitDefenseGround but binds a grenadier mediator
 * as its view. The factory calls InitializeView after injection.
 */
using Locations.Battle.Mediator;
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class FightUnitDefenseGrenadier : FightUnitDefenseGround
    {
        public FightUnitDefenseGrenadier(FightItemInfo unitInfo, TFightActors AFightActors, TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo)
            : base(unitInfo, AFightActors, ALadingInfo, AFightInfo)
        {
        }

        internal override void InitializeView(int objectId)
        {
            Mediator = MediatorFactory.Instantiate<FightUnitGrenadierMediator>(this, objectId);
        }
    }
}
