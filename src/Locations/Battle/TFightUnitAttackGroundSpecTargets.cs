/*
 * A ground attacker that favours buildings of its preferred kind. It remembers the count of those
 * buildings from the previous check. When the count rises from zero while a target is held, the
 * target is reset so that selection runs again. Defense units are refused while any preferred
 * buildings remain.
 */
using Pirates.Records.Initialization;

namespace Locations.Battle
{
  public class TFightUnitAttackGroundSpecTargets : TFightUnitAttackGround
  {
    /// <summary>
    /// The preferred-building count seen at the last check, or at construction before the first
    /// check.
    /// </summary>
    private int FPrefTargetsCount;

    public TFightUnitAttackGroundSpecTargets(FightActionRecord AActionInfo,
                                             TFightActors AFightActors,
                                             TFightContext AFightInfo)
      : base(AActionInfo, AFightActors, AFightInfo)
    {
      FPrefTargetsCount = FFightActors.GetBuildingsCount(FPreferredTarget);
    }

    public override void CheckTarget()
    {
      base.CheckTarget();
      var prefTargetCount = FFightActors.GetBuildingsCount(FPreferredTarget);
      // Resets only on a rise from 0 to a positive count. For example, a change from 0 to 2 resets
      // the target, while 2 to 3 does not.
      if (TargetAvailable() && (FPrefTargetsCount == 0 && prefTargetCount > 0))
        ResetTarget();
      FPrefTargetsCount = prefTargetCount;
    }

    public override bool CanSelectDefenseUnit()
    {
      // Defense units can be chosen only when no preferred buildings are left.
      return FFightActors.GetBuildingsCount(FPreferredTarget) == 0 && base.CanSelectDefenseUnit();
    }

    public override int Hash()
    {
      return base.Hash() + FPrefTargetsCount;
    }
  }
}
