/*
 * A single-target defense building that differs from its base only in its view: InitializeView
 * creates a FightCanonMediator for it.
 */
using Locations.Battle.Mediator;
using Pirates;

namespace Locations.Battle
{
  public class TFightCanonDefenseBuilding : TFightDefenseSingleTargetBuilding
  {
    public TFightCanonDefenseBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors,
      TFightContext AFightInfo)
      : base(ABuildingInfo, AFightActors, AFightInfo)
    {
    }

    internal override void InitializeView(int objectId)
    {
      Mediator = MediatorFactory.Instantiate<FightCanonMediator>(this, objectId, FBaseBuilding);
    }
  }
}
