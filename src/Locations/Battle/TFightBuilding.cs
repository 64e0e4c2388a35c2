/*
 * A defender-owned building that only takes damage; all of its per-step hooks do nothing. OnDamage
 * lowers Count, the share of hit points left, updates the view and returns 1 on the hit that
 * destroys it. OnRemove then takes it out of the path searcher and flags the geodata as changed.
 */
using System;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates;
using Pirates.Records;
using Pirates.Types;
using Debug = UnityEngine.Debug;
using Math = System.Math;

namespace Locations.Battle
{
  public class TFightBuilding : TFightBuildingBase
  {
    protected TFightActors FFightActors;
    protected TFightContext FFightInfo;

    private FightBuffsInfo _buffs;

    public TFightBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo)
      : base(ABuildingInfo)
    {
      FFightActors = AFightActors;
      FFightInfo = AFightInfo;
    }

    protected override int GetOwnerId()
    {
      return FFightInfo.DefenderId;
    }

    public override int OnDamage(double damage)
    {
      // An already destroyed building returns 0, so its destruction is reported only once.
      if (MathHelper.IsZero(Count))
      {
        return 0;
      }
      // Damage is in the same units as Count, a fraction of full hit points; Count 0.3 minus 0.5
      // clamps to 0, sets health to 0 and returns 1.
      Count -= damage;
      if (Count < 0)
      {
        Count = 0;
      }

      Mediator.SetHealth((int)(Count * GetHp()), (int)GetHp(), 0, 0);

      if (MathHelper.IsZero(Count))
      {
        FNeedRemove = true;
        return 1;
      }
      return 0;
    }

    public override void BeforeStepActions()
    {
    }

    public override void ApplyImmediateBoosts()
    {
    }

    public override void ApplyStepBoosts()
    {
    }

    public override void AddDamage()
    {
    }

    public override void ActionsPerStep()
    {
    }

    protected override FightBuffsInfo GetBuffs()
    {
      // The defender's buffs are built once and cached.
      return _buffs ?? (_buffs = new FightBuffsInfo(FFightInfo.Defender.GetBuffs(-1)));
    }

    protected override GameObjectType GetGOType()
    {
      return GameObjectType.Building;
    }

    public override void OnRemove()
    {
      base.OnRemove();
      FFightActors.PathSearcher.RemoveBuilding(FFightObjectId);
      FFightActors.GeodataChanged = true;
    }

    public override void Dispose()
    {
      base.Dispose();
      FFightActors = null;
    }
  }
}
