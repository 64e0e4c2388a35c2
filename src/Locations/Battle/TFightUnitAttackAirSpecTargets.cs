/*
 * An air attacker that favours special buildings. When its current target is lost and any
 * buildings of the preferred kind remain, it picks the nearest visible building from the
 * defense-building set. Otherwise it falls back to the default choice of defense units, then
 * buildings.
 */
using Pirates.Records.Initialization;

namespace Locations.Battle
{
  public class TFightUnitAttackAirSpecTargets : FightUnitAttackAirDefault
  {
    public TFightUnitAttackAirSpecTargets(FightActionRecord AActionInfo,
                                          TFightActors AFightActors,
                                          TFightContext AFightInfo)
      : base(AActionInfo, AFightActors, AFightInfo)
    {
    }

    protected override void CheckExistingTargetOrFindNew()
    {
      if (!CheckExistingTarget())
      {
        // While preferred buildings remain, defense units are skipped entirely.
        if (FFightActors.GetBuildingsCount(FPreferredTarget) > 0)
          SelectBuildingDefault(FFightActors.DefenseBuildings);
        else
          SelectTargetDefault();
      }
    }
  }
}
