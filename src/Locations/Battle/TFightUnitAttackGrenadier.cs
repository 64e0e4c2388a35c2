/*
 * A ground default attacker whose only change is that its view is driven by the grenadier
 * mediator, created with the object id.
 */
using Pirates.Records.Initialization;

namespace Locations.Battle
{
  public class TFightUnitAttackGrenadier : TFightUnitAttackGroundDefault
  {
    public TFightUnitAttackGrenadier(FightActionRecord AActionInfo,
                                     TFightActors AFightActors,
                                     TFightContext AFightInfo)
      : base(AActionInfo, AFightActors, AFightInfo)
    {
    }

    internal override void InitializeView(int objectId)
    {
      // The mediator chosen here determines how the view presents this unit.
      Mediator = MediatorFactory.Instantiate<Mediator.FightUnitGrenadierMediator>(this, objectId);
    }
  }
}
