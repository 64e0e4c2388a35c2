/*
 * Adds fight state and end rules on top of the step engine in TFightBase. Each MakeNextStep call
 * runs one simulation step and checks whether either side has lost. On a loss, StopFight lets the
 * subclass pick an end step, and once the current step reaches it the state becomes Ended.
 * Read-only properties report unit status, losses and deaths from the shared FFightActors.
 * InitializeFight also registers trash buildings and counts obstacles for the landing zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Injection;
using Locations.Logics;
using Locations.PathSearchers;
using Pirates.Records;
using Pirates.Records.Initialization;
using Random = Locations.PathSearchers.Random;

namespace Locations.Battle
{
  public abstract class TFight : TFightBase
  {
    #region CONST

    /// <summary>
    /// Step length in milliseconds; 720 default steps × 250 = 180000 ms, or 180 seconds.
    /// </summary>
    public const int STEP_TIME = 250;

    /// <summary>
    /// The same step length expressed in seconds.
    /// </summary>
    public const float STEP_SECOND_TIME = 0.25f;

    public const int DEFAULT_FIGHT_STEPS = 720;

    #endregion

    [Inject]
    private BuildingRecordMap _buildingRecordMap;

    [Inject]
    protected Records.Initialization.DesignationsRecordMap _designationsRecordMap;

    /// <summary>
    /// Step at which the fight counts as started; subclasses run their remaining-step countdown
    /// from it.
    /// </summary>
    protected int FStartStep;
    /// <summary>
    /// Step at which the fight ends; -1 until EndFight sets it.
    /// </summary>
    protected int FEndStep;

    protected TLandingGeodataZones FLandingZones;

    #region IServerFight

    public FightState State { get; protected set; }

    protected TFight(TFightContext info)
      : base(info)
    {
      State = FightState.Active;
      FEndStep = -1;
    }

    public override void InitializeFight()
    {
      base.InitializeFight();
      InitializeLandingZones();
    }

    #endregion IServerFight

    public bool DefenseLost
    {
      // Defense is lost only when no building and no defense unit remains.
      get { return FFightActors.Buildings.IsEmpty && FFightActors.DefenseUnits.IsEmpty; }
    }

    protected virtual bool RealtimeActionsAvailable
    {
      get { return false; }
    }

    public bool AttackLost
    {
      get
      {
        // Checks run in order: reaching the "max_fight_step" cap (fallback 2400) loses outright;
        // any live attacking unit or any queued action keeps the fight going; otherwise it is lost
        // unless realtime landing is still possible before step 728.
        if (FStep >= _designationsRecordMap.GetDesignationValueById("MAX_FIGHT_STEP".ToLower(), 2400))
        {
          return true;
        }

        if (!FFightActors.AttackUnits.IsEmpty)
        {
          return false;
        }

        if (FUsersActions.ActionsAvailable)
        {
          return false;
        }

        return !RealtimeActionsAvailable || Step >= 728;
      }
    }

    public UnitStatus[] DefenseUnits
    {
      get
      {
        var ret = new List<UnitStatus>();
        foreach (var unit in FFightActors.AllDefenseUnits)
        {
          ret.Add(new UnitStatus
          {
            UnitId = unit.ActorId,
            UnitLevel = unit.ActorLevel,
            OwnerId = unit.OwnerId,
            Count = unit.Cnt,
            TotalCount = unit.MaxCnt
          });
        }
        return ret.ToArray();
      }
    }

    public UnitStatus[] AttackerUnits
    {
      get
      {
        var ret = new List<UnitStatus>();
        foreach (var unit in FFightActors.AllAttackUnits)
        {
          var result = 0;
          // Adds the stock not yet landed for the same owner, id and level, so TotalCount covers
          // both; a squad with MaxCnt 10 and 5 more in stock reports 15. Only the first matching
          // stock item counts, and RemainingActors must be overridden here because the base getter
          // throws.
          var item = RemainingActors.Units.FirstOrDefault(u => u.OwnerId == unit.OwnerId && u.Id == unit.ActorId
                                                               && u.Level == unit.ActorLevel);
          if (item != null)
          {
            result += item.Count;
          }
          ret.Add(new UnitStatus
          {
            UnitId = unit.ActorId,
            UnitLevel = unit.ActorLevel,
            OwnerId = unit.OwnerId,
            Count = unit.Cnt,
            TotalCount = unit.MaxCnt + result
          });
        }
        return ret.ToArray();
      }
    }

    public int CountAliveSquads
    {
      // Counts squads with at least one member alive.
      get { return FFightActors.AllAttackUnits.Count(temp => temp.Cnt > 0); }
    }

    public TFightType Type
    {
      get { return Context.FightType; }
    }

    public int AttackerId
    {
      get { return Context.Attacker.player.id; }
    }

    public int DefenderId
    {
      get { return Context.Defender.player.id; }
    }

    public int DamagePercent
    {
      get { return FFightActors.DamagePercent; }
    }

    public int Step
    {
      get { return FStep; }
    }

    public int StartStep
    {
      get { return FStartStep; }
    }

    public int EndStep
    {
      get { return FEndStep; }
    }

    public virtual bool IsValidByState(FightItemInfo item, BattleMember attacker)
    {
      // Default rule: the item must belong to the attacker.
      return item.OwnerId == attacker.Id;
    }

    public bool FightStarted { get; protected set; }

    public virtual RemainingActors RemainingActors
    {
      get { throw new NotImplementedException("TFight.RemainingActors"); }
    }

    // Оставшеесо количество шагов до окончания боевки
    public abstract int RemainingSteps { get; }

    public int Hash
    {
      get { return _hash.GetHash(); }
    }

    public string HashFull
    {
      get { return _hash.GetFullHash(); }
    }

    // Оставшеесо время до окончания боевки
    public abstract float BattleRemainingTime { get; }

    public virtual void Stop()
    {
    }

    protected abstract void StopFight();

    public virtual void EndFight(int step)
    {
      FEndStep = step;
    }

    public override void MakeNextStep()
    {
      if (State != FightState.Active)
      {
        return;
      }
      // ActionsPerStep advances FStep first, so Step below is already the new step.
      ActionsPerStep();
      FightStarted = true;

      if (NeedEnd)
      {
        // StopFight lets the subclass set FEndStep; the check below can end the fight in this same
        // call when that step is the current one.
        StopFight();
      }

      // EndStep >= 0 keeps the initial -1 from matching.
      if (Step >= EndStep && EndStep >= 0)
      {
        State = FightState.Ended;
      }
    }

    public virtual AddActionResult TryAddAction(TUserActionType type, Point point, int orderId, int count)
    {
      return AddActionError.NotImplemented;
    }

    public virtual void AddAction(FightActionRecord action)
    {
      FFightInfo.Actions.Add(action);
    }

    public virtual BattleItemsInfo BattleItemsInfo
    {
      get { return new BattleItemsInfo(); }
    }

    protected bool NeedEnd
    {
      get { return AttackLost || DefenseLost; }
    }

    public void EndFight()
    {
      switch (State)
      {
        case FightState.Active:
          // An active fight ends at the next uatNone action step searched from FStep + 1; a paused
          // fight ends on the current step.
          EndFight(GetNextActionStep(TUserActionType.uatNone));
          break;
        case FightState.Paused:
          EndFight(FStep);
          break;
        case FightState.Ended:
          break;
      }
    }

    public virtual bool IsAutoFight
    {
      // True from step 720 onward, after the default 180 seconds.
      get { return Step >= DEFAULT_FIGHT_STEPS; }
    }

    public virtual void Finish()
    {
      State = FightState.Ended;
    }

    public virtual int GetNextActionStep(TUserActionType type)
    {
      return FUsersActions.NextActionStep(FStep + 1, type);
    }

    protected void InitializeLandingZones()
    {
      // Rebuilt from the defender's buildings: trash buildings register their coordinates, and
      // obstacles are only counted.
      FLandingZones = new TLandingGeodataZones { ObstaclesCount = 0 };
      foreach (var building in FFightInfo.Defender.buildings)
      {
        var buildingType = _buildingRecordMap.GetBuildingRecord(building.id).BuildingType;
        if (buildingType == TBuildingType.btTrash)
        {
          FLandingZones.AddTrash(building.coords);
        }
        else if (buildingType == TBuildingType.btObstacle)
        {
          FLandingZones.ObstaclesCount++;
        }
      }
    }

    public void PlayToEnd()
    {
      // IsRewind stays set while rewinding and is reset in finally, even if a step throws.
      IsRewind = true;
      try
      {
        while (State != FightState.Ended)
        {
          MakeNextStep();
        }
      }
      finally
      {
        IsRewind = false;
      }
    }

    public int DeadCount
    {
      get
      {
        // Losses per unit are MaxCnt - Cnt, summed over both sides; units at 7/10 and 5/5 give 3.
        return FFightActors.AllAttackUnits.Sum(unit => unit.MaxCnt - unit.Cnt) +
               FFightActors.AllDefenseUnits.Sum(unit => unit.MaxCnt - unit.Cnt);
      }
    }
  }
}
