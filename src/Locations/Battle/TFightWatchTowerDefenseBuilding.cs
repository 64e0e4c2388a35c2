/*
 * A single-target defense building whose only change is its view: InitializeView creates a
 * FightBuildingShooterMediator for it.
 */
using Locations.Battle.Mediator;
using Pirates;

namespace Locations.Battle
{
  public class TFightWatchTowerDefenseBuilding : TFightDefenseSingleTargetBuilding
  {
    public TFightWatchTowerDefenseBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors,
      TFightContext AFightInfo)
      : base(ABuildingInfo, AFightActors, AFightInfo)
    {
    }

    internal override void InitializeView(int objectId)
    {
      Mediator = MediatorFactory.Instantiate<FightBuildingShooterMediator>(this, objectId, FBaseBuilding);
    }
  }
}
