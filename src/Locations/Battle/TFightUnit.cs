/*
 * Abstract base for battle units, simulated in fixed 250 ms steps. Each step, BeforeStepActions
 * advances the timers, clears the stats modifiers and unfreezes the unit. Modifiers and freezes
 * can then be applied, after which ActionsPerStep validates or finds a target and either starts an
 * attack or moves along FPath. AddDamage emits the damage once the prepare time has run out.
 * Health is held as a fractional unit count, with each unit worth FInfoLevel.hitpoints. Hash sums
 * the simulation state into one integer.
 */
using System;
using System.Collections.Generic;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Types;
using Locations.Battle.Stats;

namespace Locations.Battle
{
  public abstract class TFightUnit : TFightUnitBase
  {
    /// <summary>
    /// Timers are kept in milliseconds and reduced by this amount every step.
    /// </summary>
    public const int STEP_TIME = 250;
    /// <summary>
    /// Used as the percent divisor for the defense modifier in OnDamage.
    /// </summary>
    public const int SPEED_MULTIPLIER = 100;

    [Injection.Inject]
    Pirates.Records.UnitRecordMap _unitRecordMap;

    protected Pirates.Records.UnitRecord FInfo;
    protected UnitLevelRecord FInfoLevel;

    protected FightItemInfo FItem;
    protected int FRange;
    protected double FSpeedPerStep;
    protected int FAttackSpeed;
    /// <summary>
    /// Fractional number of living units. For example, 2.4 means two full units and one at 40%
    /// health. OnDamage subtracts its argument from it directly.
    /// </summary>
    protected double Count;
    protected double MaxCount;

    /// <summary>
    /// These count down in milliseconds and may go negative. TryStartAttack uses an overdue value
    /// to keep its cadence.
    /// </summary>
    protected int FTimeToNextAttack;
    protected int FTimeToGenerateDamage;

    /// <summary>
    /// Exact position between path nodes. FCoords holds the rounded grid position.
    /// </summary>
    protected double FRealX;
    protected double FRealY;

    protected UnitPath FPath;
    protected TFightContext FFightInfo;
    protected TFightActors FFightActors;
    protected PathSearcher FPathSearcher;

    protected bool FIsMoving;
    protected bool FIsAttacking;
    protected bool FIsFreezed;
    /// <summary>
    /// Sent with the first target to the mediator, then cleared.
    /// </summary>
    protected bool FIsFirstTarget = true;

    protected TPreferredTarget FPreferredTarget;
    protected TTargetInfo FTargetInfo;
    protected bool FNeedUpdatePath;

    protected abstract bool AttackAvailable();

    /// <summary>
    /// Cleared every step in BeforeStepActions, so any modifier must be reapplied each step to stay
    /// active.
    /// </summary>
    protected StatsModifiersData _statsModifiers = new StatsModifiersData();

    protected TFightUnit(
      TActorType actorType, FightItemInfo unitInfo, Point coords,
      int count, TFightActors fightActors, TFightContext fightContext)
      : base(
        actorType, unitInfo.Id, unitInfo.Level,
        fightContext.Get<Pirates.Records.UnitRecordMap>().GetById(unitInfo.Id).GetLevelInfo(unitInfo.Level).damageTypeId, coords)
    {
      FInfo = fightContext.Get<Pirates.Records.UnitRecordMap>().GetById(FActorId);
      FInfoLevel = FInfo.GetLevelInfo(FActorLevel);
      FItem = unitInfo;
      FFightInfo = fightContext;
      FFightActors = fightActors;
      FPathSearcher = fightActors.PathSearcher;
      FPath = FPathSearcher.GetNewPath(FCoords);

      FPreferredTarget = (TPreferredTarget)FInfo.searchPreferredTargets;
      FTargetInfo = new TTargetInfo();

      FRealX = FCoords.x;
      FRealY = FCoords.y;

      FRange = FInfo.range;
      // Distance per 250 ms step: four steps per second, so speed 200 gives 50. Hash multiplies
      // the value back by 4.
      FSpeedPerStep = FInfoLevel.speed / 4.0;
      FAttackSpeed = FInfo.timeBetweenAttacks;
      Count = count;
      MaxCount = Count;

      FIsMoving = false;
      FIsAttacking = false;
      FIsFreezed = false;
    }

    protected override double GetDamage()
    {
      // Both bonuses multiply. For example, damage 100 with attack 20 and rage 10 gives 100 × 1.2
      // × 1.1 = 132.
      return FInfoLevel.damage * (1 + _statsModifiers[TStatsModifier.smAttack] / 100.0) * (1 + _statsModifiers[TStatsModifier.smRageAttack] / 100.0);
    }

    protected override double GetHp()
    {
      return FInfoLevel.hitpoints;
    }

    protected override double GetDefense()
    {
      return FInfoLevel.defense;
    }

    protected override int GetDestroyExp()
    {
      return FInfoLevel.destroyExp;
    }

    protected override int GetOwnerId()
    {
      return FItem.OwnerId;
    }

    public override int OwnerId
    {
      get { return FItem.OwnerId; }
    }

    protected override int GetMarchId()
    {
      return FItem.MarchId;
    }

    protected override int GetAliveCount()
    {
      // Rounded up, so a partly damaged unit still counts: a Count of 2.4 gives 3.
      return MathHelper.Ceil(Count);
    }

    protected override GameObjectType GetGOType()
    {
      return GameObjectType.Unit;
    }

    public override void Dispose()
    {
      if (FPathSearcher != null)
      {
        // The path is handed back to the searcher that created it before the reference is dropped.
        FPathSearcher.DisposePath(FPath);
        FPathSearcher = null;
      }
      FPath = null;
      FInfo = null;
      FInfoLevel = null;
      FPath = null;
      FFightActors = null;
      FTargetInfo = null;
      _statsModifiers = null;

      base.Dispose();
    }

    public override void ApplyStatsModifier(TStatsModifier type, int param)
    {
      // A modifier matching the unit's own passive skill type is not stored. Otherwise the
      // stronger of the stored and new values is kept, and the mediator is notified in both cases.
      if (FInfo.passiveSkillType != (int)type)
      {
        _statsModifiers[type] = Math.Max(param, _statsModifiers[type]);
      }
      UnitMediator.ApplyStatsModifier(type);
    }

    public override void BeforeStepActions()
    {
      // A frozen unit's timers stand still. Because the flag is cleared below, a freeze lasts only
      // until the next step unless Freeze is called again.
      if (!FIsFreezed)
      {
        FTimeToNextAttack -= STEP_TIME;
        FTimeToGenerateDamage -= STEP_TIME;
      }
      _statsModifiers.Reset();
      FIsFreezed = false;
    }

    public override void ActionsPerStep()
    {
      // A geodata change stays recorded until a step in which the unit actually acts.
      FNeedUpdatePath = FNeedUpdatePath || FFightActors.GeodataChanged;
      if (ActionsAvailable())
      {
        CheckExistingTargetOrFindNew();
        if (TargetAvailable())
        {
          Mediator.SetTarget(FTargetInfo, FIsFirstTarget);
          if (FIsFirstTarget)
          {
            FIsFirstTarget = false;
          }


          // Once the path has shrunk to the stop point the unit attacks; otherwise it advances
          // along the path.
          if (AttackAvailable())
            TryStartAttack();
          else
            MoveToTarget();
        }
        else
        {
          OnTargetNotFound();
        }
        FNeedUpdatePath = false;
      }
    }

    public override void AddDamage()
    {
      // Damage is emitted once per attack, after prepareAttackTime has elapsed. Clearing
      // FIsAttacking prevents a second emission.
      if (FIsAttacking && FTimeToGenerateDamage <= 0)
      {
        FFightActors.Damages.AddDamage(DamagesFactory.Instantiate(this, GetTargetActor(), FFightInfo, FFightActors));
        FIsAttacking = false;
      }
    }

    public override int OnDamage(double damage)
    {
      if (MathHelper.IsZero(Count))
      {
        UnitMediator.SetHealth(0, MaxHp * MaxCnt, 0, MaxCnt);
        return 0;
      }
      double damageToUnit = damage;
      // The defense modifier is a percentage reduction, so 25 turns 0.8 into 0.6.
      if (_statsModifiers[TStatsModifier.smDefense] > 0)
      {
        damageToUnit *= 1 - _statsModifiers[TStatsModifier.smDefense] / (double)SPEED_MULTIPLIER;
      }

      int prevAliveCount = AliveCount;

      // Clamping keeps Count from going negative. For example, Count 2.4 hit by 0.6 becomes 1.8:
      // AliveCount drops from 3 to 2 and the method returns -1, so the result is zero or negative.
      damageToUnit = Math.Min(damageToUnit, Count);
      Count -= damageToUnit;
      UnitMediator.SetHealth(
        Math.Max(0, MathHelper.Round(Count * MaxHp)),
        MaxHp * MaxCnt,
        Cnt,
        MaxCnt);

      // The unit is flagged for removal once nothing is left.
      FNeedRemove = MathHelper.IsZero(Count);
      return AliveCount - prevAliveCount;
    }

    public override void OnRemove()
    {
      Mediator.Die();
    }

    public override TMoveType GetMoveType()
    {
      return (TMoveType)FInfo.moveType;
    }

    public override bool GetIsInvisible()
    {
      return false;
    }

    public override UnitPath GetPath()
    {
      return FPath;
    }

    /// <summary>
    /// The modifiers apply in turn, rounding after each one. For example, 50 with speed 20 becomes
    /// 60, and then slow 50 makes it 30.
    /// </summary>
    public virtual double SpeedPerStep
    {
      get
      {
        double speedPerStep = FSpeedPerStep;
        if (_statsModifiers[TStatsModifier.smSpeed] > 0)
          speedPerStep = MathHelper.Round(speedPerStep * (1 + _statsModifiers[TStatsModifier.smSpeed] / 100f));
        if (_statsModifiers[TStatsModifier.smRageSpeed] > 0)
          speedPerStep = MathHelper.Round(speedPerStep * (1 + _statsModifiers[TStatsModifier.smRageSpeed] / 100f));
        if (_statsModifiers[TStatsModifier.smSlow] > 0)
          speedPerStep = MathHelper.Round(speedPerStep * (1 - _statsModifiers[TStatsModifier.smSlow] / 100f));

        return speedPerStep;
      }
    }

    public bool IsMoving
    {
      get { return FIsMoving; }
    }

    public bool IsAttack
    {
      get { return FIsAttacking; }
    }

    public virtual int AttackSpeed
    {
      get { return FAttackSpeed; }
    }

    protected void ResetTarget()
    {
      // Stops the view's attack and clears the target, movement and attack state, so the next
      // selection starts from scratch.
      Mediator.StopAttack();
      FTargetInfo.Reset();
      FIsMoving = false;
      FIsAttacking = false;
    }

    /// <summary>
    /// Indexes the All* collections without checking presence, so it relies on TargetAvailable
    /// having confirmed the id.
    /// </summary>
    public override TFightActor GetTargetActor()
    {
      switch (FTargetInfo.TargetType)
      {
        case TActorType.atAttackUnit: return FFightActors.AllAttackUnits[FTargetInfo.TargetId];
        case TActorType.atDefenseUnit: return FFightActors.AllDefenseUnits[FTargetInfo.TargetId];
        case TActorType.atBuilding: return FFightActors.AllBuildings[FTargetInfo.TargetId];
        case TActorType.atWall: return FFightActors.Walls[FTargetInfo.TargetId];
        default: return null;
      }
    }

    protected bool CheckAvailableTarget(TFightUnitBase AUnit)
    {
      // Ground units qualify unless this unit targets only air. Air units qualify unless it
      // targets only ground. Any other move type never qualifies.
      return (AUnit != null
             && !AUnit.Invisible
             && ((AUnit.MoveType == TMoveType.mtGround && FInfo.targetsType != TTargetsType.ttAir)
                  || (AUnit.MoveType == TMoveType.mtAir && FInfo.targetsType != TTargetsType.ttGround)));
    }

    /// <summary>
    /// Units must also be visible, while buildings and walls only need to be present.
    /// </summary>
    private bool IsTargetAvailable()
    {
      switch (FTargetInfo.TargetType)
      {
        case TActorType.atAttackUnit:
          TFightUnitBase unit;
          return FFightActors.AttackUnits.TryGetValue(FTargetInfo.TargetId, out unit) && !unit.Invisible;
        case TActorType.atDefenseUnit:
          return FFightActors.DefenseUnits.TryGetValue(FTargetInfo.TargetId, out unit) && !unit.Invisible;
        case TActorType.atBuilding:
          return FFightActors.Buildings.ContainsKey(FTargetInfo.TargetId);
        case TActorType.atWall:
          return FFightActors.Walls.ContainsKey(FTargetInfo.TargetId);
        default:
          return false;
      }
    }

    protected virtual bool ActionsAvailable()
    {
      // A unit acts only when it is not frozen and no damage is pending. It must also have its
      // attack ready, be moving, have lost its target, or be aiming at a wall while the path needs
      // refreshing.
      return !FIsFreezed
        && FTimeToGenerateDamage <= 0
        && (FTimeToNextAttack <= 0
        || FIsMoving
        || !IsTargetAvailable()
        //attack wall -> moving
        || (FTargetInfo.TargetType == TActorType.atWall
        && FNeedUpdatePath));
    }

    protected virtual void CheckExistingTargetOrFindNew()
    {
    }

    protected bool TargetAvailable()
    {
      var targetAvailable = false;
      switch (FTargetInfo.TargetType)
      {
        case TActorType.atAttackUnit:
          targetAvailable = FFightActors.AttackUnits.ContainsKey(FTargetInfo.TargetId);
          break;
        case TActorType.atDefenseUnit:
          targetAvailable = FFightActors.DefenseUnits.ContainsKey(FTargetInfo.TargetId);
          break;
        case TActorType.atBuilding:
          targetAvailable = FFightActors.Buildings.ContainsKey(FTargetInfo.TargetId);
          break;
        case TActorType.atWall:
          targetAvailable = FFightActors.Walls.ContainsKey(FTargetInfo.TargetId);
          break;
      }

      if (!targetAvailable)
      {
        // A missing target, or no target type at all, clears FTargetInfo so that later steps start
        // a fresh search.
        FTargetInfo.Reset();
      }

      return targetAvailable;
    }

    protected virtual void TryStartAttack()
    {
      if (FTimeToNextAttack > 0)
      {
        return;
      }

      FIsAttacking = true;
      FIsMoving = false;

      FTimeToGenerateDamage = FInfo.prepareAttackTime;
      // If the attack is overdue by more than one step, the cooldown restarts in full; otherwise
      // the overshoot carries over. With AttackSpeed 1000, a timer at -100 becomes 900, while one
      // at -400 becomes 1000.
      if (FTimeToNextAttack < -STEP_TIME)
        FTimeToNextAttack = AttackSpeed;
      else
        FTimeToNextAttack += AttackSpeed;

      if (FTargetInfo != null)
      {
        UnitMediator.StopMove((float)FRealX, (float)FRealY);
        Mediator.Attack(FTargetInfo, FTimeToGenerateDamage, FTimeToNextAttack);
      }
    }

    /// <summary>
    /// Tracks the nearest eligible unit within searchRange and the highest-threat unit within
    /// maxCheckRange. Threat is damage × alive count × (1 + damage buff). The nearest unit is
    /// returned only when no unit lies within the check range.
    /// </summary>
    protected TFightUnitBase SelectTargetUnit(
      TFightUnits units, int searchRange, int maxCheckRange, TFightUnitBase currTargetUnit)
    {
      TFightUnitBase nearestUnit = null;
      TFightUnitBase targetUnit = null;
      var nearestDist = int.MaxValue;
      double prioryDamage = 0;
      double checkDamage = 0;
      for (var i = units.StartIndex; i <= units.EndIndex; ++i)
      {
        var unit = units[i];
        if (!CheckAvailableTarget(unit))
          continue;

        int targetDist = (FCoords - unit.Coords).SqrLength;
        if (targetDist > MathHelper.Sqr(searchRange))
          continue;
        if (nearestDist > targetDist)
        {
          nearestDist = targetDist;
          nearestUnit = unit;
        }
        if (targetDist > MathHelper.Sqr(maxCheckRange))
          continue;
        checkDamage = (unit.Damage * unit.AliveCount) * (1 + unit.Buffs.GetBuff(unit.ObjectType, BuffType.DamageBuff, unit.ActorId).Percent);
        if (checkDamage <= prioryDamage)
          continue;
        prioryDamage = checkDamage;
        targetUnit = unit;
      }

      if (targetUnit == null)
        return nearestUnit;
      if (currTargetUnit == null)
        return targetUnit;
      checkDamage = (currTargetUnit.Damage * currTargetUnit.AliveCount) * (1 + currTargetUnit.Buffs.GetBuff(currTargetUnit.ObjectType, BuffType.DamageBuff, currTargetUnit.ActorId).Percent);
      // The current target is kept unless the new threat exceeds 1.2 times its own. For example,
      // with current 100 and new 125, round(120 − 125) is −5, so the unit switches; with new 115
      // it stays.
      if (MathHelper.Round(checkDamage * 1.2 - prioryDamage) < 0)
        return targetUnit;
      return currTargetUnit;
    }

    /// <summary>
    /// FPath's first entry is the unit's own position. Each loop pass spends part of SpeedPerStep
    /// on the segment to the next node: a partial segment is interpolated, and a reached node is
    /// removed. For example, from (0,0) toward (3,4) with speed 2, the length is 5, so the unit
    /// ends at (1.2,1.6).
    /// </summary>
    protected void MoveToTarget()
    {
      if (FPath.Count == 0)
        return;

      var moveDist = SpeedPerStep;
      var moveList = ListPool<PointF>.Pop(FPath.Count);
      moveList.Add(new PointF((float)FRealX, (float)FRealY));
      while (moveDist > 0 && FPath.Count != 1)
      {
        UnitPathEntry pathEntryFrom = FPath.First;
        UnitPathEntry pathEntryTo = pathEntryFrom.Next;

        double xFrom = FRealX;
        double yFrom = FRealY;
        var xTo = pathEntryTo.X;
        var yTo = pathEntryTo.Y;


        var stepDist = Math.Sqrt(MathHelper.Sqr(xFrom - xTo) + MathHelper.Sqr(yFrom - yTo));
        if (stepDist > moveDist)
        {
          FRealX += (xTo - FRealX) * moveDist / stepDist;
          FRealY += (yTo - FRealY) * moveDist / stepDist;
          moveDist = 0;

          // Snaps to the node once the rounded position equals it, so float drift cannot stall
          // progress.
          if (MathHelper.Round(FRealX) == xTo && MathHelper.Round(FRealY) == yTo)
          {
            FRealX = xTo;
            FRealY = yTo;
            FPath.Remove(pathEntryFrom);
          }
        }
        else
        {
          moveDist -= stepDist;
          FRealX = xTo;
          FRealY = yTo;
          FPath.Remove(pathEntryFrom);
        }
        moveList.Add(PointF.Pop((float)FRealX, (float)FRealY));
      }

      var currEntry = FPath.First;
      // The first entry tracks the rounded position, and FCoords is taken from it.
      currEntry.X = MathHelper.Round(FRealX);
      currEntry.Y = MathHelper.Round(FRealY);

      FCoords = FPath.First.Coords;

      FIsMoving = !(FPath.Count == 1);

      moveList.Add(PointF.Pop((float)FRealX, (float)FRealY));
      // The travelled points and the remaining path are reversed before being passed to the view.
      // Both pooled lists are returned afterwards.
      moveList.Reverse();
      var pathList = ListPool<Point>.Pop();
      FPath.ToList(pathList);
      pathList.Reverse();
      UnitMediator.SetPath(moveList, pathList, FPath.Count <= 1);
      ListPool<Point>.Push(pathList);

      ListPool<PointF>.Push(moveList);
    }

    protected virtual void OnTargetNotFound()
    {
    }

    public override void RemoveByTrap(Records.Initialization.DamageRecord damageInfo)
    {
      FNeedRemove = true;
    }

    public override void Freeze()
    {
      FIsFreezed = true;
    }

    public override int Hash()
    {
      return
        base.Hash()
          + FRange
          + MathHelper.Round(FSpeedPerStep * 4d)
          + FAttackSpeed
          + FTimeToNextAttack
          + FTimeToGenerateDamage
          + Convert.ToInt32(FIsFreezed)
          + FPath.Hash()
          + Convert.ToInt32(FPreferredTarget)
          + FTargetInfo.Hash
          + Convert.ToInt32(FIsMoving)
          + Convert.ToInt32(FIsAttacking)
          + Convert.ToInt32(FNeedUpdatePath)
          + MathHelper.Ceil(Count)
          + MathHelper.Round((MathHelper.Ceil(Count) - Count) * 10000)
          + _statsModifiers.Hash;
    }

    protected override int GetMaxCnt()
    {
      return MathHelper.Round(MaxCount);
    }

    protected override int GetCnt()
    {
      return MathHelper.Ceil(Count);
    }

    protected override int GetCurrHp()
    {
      // Returns the hitpoints of the damaged front unit: full at a whole count, and at least 1
      // otherwise. For example, Count 2.4 with 100 hitpoints gives 40.
      if (MathHelper.IsZero(Count))
        return 0;
      if (MathHelper.IsInteger(Count))
        return FInfoLevel.hitpoints;
      var hp = MathHelper.Round(((Count - (int)Count) * FInfoLevel.hitpoints));
      return hp == 0 ? 1 : hp;
    }

    protected override int GetMaxHp()
    {
      return FInfoLevel.hitpoints;
    }
  }
}
