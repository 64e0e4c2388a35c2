/*
 * A ground hero with the same hitpoint bookkeeping in a shared FightHeroInfo. An id set by
 * SetTarget overrides the default building choice and blocks defense-unit selection while it stays
 * valid. CheckTarget drops the id once the building disappears or becomes invisible. When a new
 * assignment is pending, CheckTarget resets the current target. SelectTargetBuilding then paths to
 * the assigned building and clears the pending flag.
 */
using Locations.PathSearchers;
using Pirates;
using Pirates.Records.Initialization;
using Pirates.Types;

namespace Locations.Battle
{
  public class FightUnitAttackGroundHero : TFightUnitAttackGround
  {
    FightHeroInfo _heroInfo;
    private bool _needFindPathToTarget;

    public FightUnitAttackGroundHero(FightActionRecord AActionInfo,
                                     TFightActors AFightActors,
                                     TFightContext AFightInfo)
      : base(AActionInfo, AFightActors, AFightInfo)
    {
      _heroInfo = (FightHeroInfo)FItem;
      // For example, InitialHp 250 with hitpoints 100 gives a Count of 2.5.
      Count = 1d * _heroInfo.InitialHp / FInfoLevel.hitpoints;
      TargetId = -1;
      _needFindPathToTarget = false;
    }

    protected override bool ActionsAvailable()
    {
      // A pending assignment lets the hero act even when the base timers would skip this step.
      return base.ActionsAvailable() ||
        (!FIsFreezed && FTimeToGenerateDamage <= 0 && _needFindPathToTarget);
    }

    private int TargetId
    {
      get { return _heroInfo.Target; }
      set { _heroInfo.Target = value; }
    }

    public override void CheckTarget()
    {
      base.CheckTarget();
      if (TargetId >= 0)
      {
        TFightBuildingBase building;
        // Missing or invisible assigned buildings are forgotten, so the default selection applies
        // again.
        if (!FFightActors.Buildings.TryGetValue(TargetId, out building) || building.IsInvisible)
          TargetId = -1;
        else if (_needFindPathToTarget)
          ResetTarget();
      }
    }

    public override bool CanSelectDefenseUnit()
    {
      // While a building is assigned, defense units are never chosen.
      return TargetId < 0 && base.CanSelectDefenseUnit();
    }

    public override void SelectTargetBuilding()
    {
      if (TargetId >= 0)
      {
        FTargetInfo.TargetType = TActorType.atBuilding;
        FTargetInfo.TargetId = TargetId;

        // The path is computed from FTargetInfo, so both fields must be set beforehand. The
        // pending flag clears only here, once a path has actually been requested.
        FPathSearcher.FindGroundPathToBuilding(FPath, FRange, FTargetInfo);
        _needFindPathToTarget = false;

        FIsMoving = FPath.Count > 1;
      }
      else
      {
        base.SelectTargetBuilding();
      }
    }

    public override void SetTarget(int targetId)
    {
      TargetId = targetId;
      _needFindPathToTarget = true;
    }

    public override int OnDamage(double damage)
    {
      var killed = base.OnDamage(damage);
      _heroInfo.Hp = MathHelper.IsZero(Count) ? 0 : MathHelper.Ceil(Count * FInfoLevel.hitpoints);
      return killed;
    }

    public override int Hash()
    {
      return base.Hash() + TargetId;
    }

    public override void Dispose()
    {
      base.Dispose();
      _heroInfo = null;
    }
  }
}
