/*
 * A building that takes no damage: OnDamage always returns 0 and leaves Count untouched, and its
 * owner id is -1.
 */
using Locations.Battle.Mediator;
using Pirates;

namespace Locations.Battle
{
  public class TFightDecorationBuilding : TFightBuildingBase
  {
    public TFightDecorationBuilding(FightBuildingInfo baseBuilding, bool isUpgrading)
      : base(baseBuilding)
    {
    }

    protected override int GetOwnerId()
    {
      return -1;
    }

    public override int OnDamage(double damage)
    {
      return 0;
    }
  }
}
