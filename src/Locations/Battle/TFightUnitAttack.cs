/*
 * Base for units on the attacking side. It looks up the unit's item info from the action record's
 * id and order, clears the target whenever no target is found so that the next step searches
 * again, and builds its buffs lazily from the attacker's march the first time they are requested.
 */
using Pirates.Records.Initialization;

namespace Locations.Battle
{
  public abstract class TFightUnitAttack : TFightUnit
  {
    private FightBuffsInfo _buffs;

    protected TFightUnitAttack(FightActionRecord AActionInfo,
                               TFightActors AFightActors,
                               TFightContext AFightInfo)
      : base(TActorType.atAttackUnit,
             AFightInfo.GetItemInfo(true, AActionInfo.id, AActionInfo.order),
             AActionInfo.coords, AActionInfo.count, AFightActors, AFightInfo)
    {
    }

    protected override void OnTargetNotFound()
    {
      base.OnTargetNotFound();
      // Clears the target so the next acting step performs a fresh search.
      FTargetInfo.Reset();
    }

    public override void OnDamageEnded()
    {
    }

    public override TFightUnitActorType FightActorType
    {
      get { return TFightUnitActorType.Attack; }
    }

    protected override FightBuffsInfo GetBuffs()
    {
      // Built once from the march buffs, then reused for the unit's lifetime.
      return _buffs ?? (_buffs = new FightBuffsInfo(FFightInfo.Attacker.GetBuffs(FItem.MarchId)));
    }
  }
}
