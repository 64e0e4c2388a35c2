/*
 * Ground defender that behaves exactly like FightUnitDefenseGround but binds a shooter mediator as
 * its view. The factory creates this mediator after injection.
 */
using Locations.Battle.Mediator;
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class FightUnitDefenseShooter : FightUnitDefenseGround
    {
        public FightUnitDefenseShooter(FightItemInfo unitInfo, TFightActors AFightActors, TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo) : base(unitInfo, AFightActors, ALadingInfo, AFightInfo)
        {
        }

        internal override void InitializeView(int objectId)
        {
            Mediator = MediatorFactory.Instantiate<FightUnitShooterMediator>(this, objectId);
        }
    }
}
