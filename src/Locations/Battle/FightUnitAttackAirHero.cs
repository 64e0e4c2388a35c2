/*
 * An air hero whose hitpoints are mirrored in a shared FightHeroInfo. Count is seeded from
 * InitialHp, and every damage write-back updates Hp. SetTarget records a building id in the hero
 * info and raises a flag. The next CheckExistingTargetOrFindNew consumes the flag once, either
 * aiming at that building or falling back to the default air selection.
 */
using System;
using Pirates.Records.Initialization;
using Pirates.Types;
using Locations.PathSearchers;

namespace Locations.Battle
{
  public class FightUnitAttackAirHero : FightUnitAttackAirDefault
  {
    FightHeroInfo _heroInfo;
    bool _needFindPathToTarget;

    public FightUnitAttackAirHero(FightActionRecord AActionInfo,
                                  TFightActors AFightActors,
                                  TFightContext AFightInfo)
      : base(AActionInfo, AFightActors, AFightInfo)
    {
      _heroInfo = (FightHeroInfo)FItem;
      // Count is measured in whole units of FInfoLevel.hitpoints. For example, InitialHp 150 with
      // hitpoints 100 gives 1.5.
      Count = 1d * _heroInfo.InitialHp / FInfoLevel.hitpoints;
      TargetId = -1;
      _needFindPathToTarget = false;
    }

    /// <summary>
    /// Stored in the shared hero info rather than locally; -1 means no assigned target.
    /// </summary>
    private int TargetId
    {
      get { return _heroInfo.Target; }
      set { _heroInfo.Target = value; }
    }

    protected override bool ActionsAvailable()
    {
      // A pending assignment makes the hero act even while the attack cooldown would otherwise
      // skip the step.
      return base.ActionsAvailable() ||
      (!FIsFreezed && FTimeToGenerateDamage <= 0 && _needFindPathToTarget);
    }

    public override int OnDamage(double damage)
    {
      var killed = base.OnDamage(damage);
      // Hp rounds up, so 1.234 units at 100 hitpoints writes 124.
      _heroInfo.Hp = MathHelper.IsZero(Count) ? 0 : MathHelper.Ceil(Count * FInfoLevel.hitpoints);
      return killed;
    }

    public override void SetTarget(int targetId)
    {
      TargetId = targetId;
      _needFindPathToTarget = true;
    }

    protected override void CheckExistingTargetOrFindNew()
    {
      if (_needFindPathToTarget)
      {
        // Cleared first so that an assignment gets only one attempt, whether it succeeds or not.
        _needFindPathToTarget = false;

        TFightBuildingBase building;
        if (FFightActors.Buildings.TryGetValue(TargetId, out building)
            && !building.IsInvisible)
        {
          FTargetInfo.TargetType = TActorType.atBuilding;
          FTargetInfo.TargetId = TargetId;
          SetPath();
        }
        else
        {
          // An assigned building that is gone or invisible is dropped, and the default search
          // takes over.
          TargetId = -1;
          base.CheckExistingTargetOrFindNew();
        }
      }
      else
      {
        base.CheckExistingTargetOrFindNew();
      }
    }

    public override int Hash()
    {
      return base.Hash() + TargetId + Convert.ToInt32(_needFindPathToTarget);
    }

    public override void Dispose()
    {
      base.Dispose();
      _heroInfo = null;
    }
  }
}
