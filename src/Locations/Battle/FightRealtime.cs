/*
 * Runs a live fight in which the player adds actions while it plays. TryAddAction first checks the
 * step limit, then builds an action from the stock held in RemainingActors. AddAction takes the
 * used count out of that stock and appends the action to the context's action list. Actions
 * already stored in the context are taken out of stock once, in InitializeFight. The first user
 * action, or the first step taken after FightStarted is set, pins FStartStep, and RemainingSteps
 * counts down from that step.
 */
using System.Collections.Generic;
using Locations.Battle.Mediator;
using Locations.Logics;
using Locations.PathSearchers;
using Pirates;
using Pirates.Types;

namespace Locations.Battle
{
  public class FightRealtime : TFight
  {
    /// <summary>
    /// Step of the latest hero-target action, recorded by RemoveItems.
    /// </summary>
    protected int LastHeroMoveStep;

    protected int LastActionStep;

    /// <summary>
    /// Set by the first UserMakeAction call so the one-time start bookkeeping there runs once.
    /// </summary>
    protected bool UserMadeAction;

    /// <summary>
    /// Key copied from the context and stamped on every action this fight builds.
    /// </summary>
    protected int ActionsKey;

    /// <summary>
    /// Stock of units, spells and heroes still available to land, built from the fight context and
    /// reduced as actions are added.
    /// </summary>
    private readonly RemainingActors _remainingActors;

    private int _maxAvailableSquads;

    public FightRealtime(TFightContext info)
      : base(info)
    {
      UserMadeAction = false;
      LastActionStep = -1;
      LastHeroMoveStep = -1;
      ActionsKey = info.ActionsKey;
      _remainingActors = new RemainingActors(FFightInfo);
    }

    public override void InitializeFight()
    {
      base.InitializeFight();

      // Looked up with 50 passed as the fallback; TryAddUnit refuses new landings once
      // AttackUnits.Count reaches this cap.
      _maxAvailableSquads = _designationsRecordMap.GetDesignationValueById("max_available_squads", 50);
      // Actions already recorded in the context are charged against the stock here, so the
      // remaining counts match what has been spent so far.
      foreach (var action in FFightInfo.Actions)
      {
        RemoveItems(action);
      }
    }

    protected override bool RealtimeActionsAvailable
    {
      get { return _remainingActors.ItemsForLandingAvailable; }
    }

    protected virtual bool CheckStep(TUserActionType actionType)
    {
      // Tests the step the next action of this type would get, searched from the step after the
      // current one, against designation "turn_on_ai_step" (fallback 120); with a limit of 120, an
      // action that would fall on step 121 is refused.
      var step = FUsersActions.NextActionStep(FStep + 1, actionType);
      return step <= _designationsRecordMap.GetDesignationValueById("TURN_ON_AI_STEP".ToLower(), 120);
    }

    public override RemainingActors RemainingActors
    {
      get { return _remainingActors; }
    }

    // Оставшеес время боя в секундах
    public override float BattleRemainingTime
    {
      // Example: 630 remaining steps × 250 = 157500 in int arithmetic, then / 1000f = 157.5
      // seconds.
      get { return RemainingSteps * STEP_TIME / 1000f; }
    }

    public override BattleItemsInfo BattleItemsInfo
    {
      get
      {
        var ret = base.BattleItemsInfo;
        return ret;
      }
    }

    protected bool AvailableStep(int step)
    {
      // True only for steps strictly after the current one.
      return step > FStep;
    }

    public override void AddAction(FightActionRecord action)
    {
      // Stock is reduced before the action is stored, so callers must already have checked that
      // enough is left.
      RemoveItems(action);
      base.AddAction(action);
    }

    public override AddActionResult TryAddAction(TUserActionType type, Point point, int orderId, int count)
    {
      // Late actions are refused before any lookup, so no stock is touched.
      if (!CheckStep(type))
      {
        return AddActionError.AddActionAfterAvailableTime;
      }

      // Action types not handled below keep this result.
      AddActionResult ret = AddActionError.InvalidAction;
      switch (type)
      {
        case TUserActionType.uatUnitLanding:
          ret = TryAddUnit(orderId, count, point);
          break;
        case TUserActionType.uatSpellUsing:
          ret = TryAddSpell(orderId, count, point);
          break;
        case TUserActionType.uatHeroLanding:
          ret = TryAddHero(orderId, point);
          break;
        case TUserActionType.uatSetHeroTarget:
          ret = TrySetHeroTarget(orderId, point);
          break;
      }

      if (ret.Error != AddActionError.Succsess)
      {
        return ret;
      }

      var action = ret.Action;
      // Only a successful action reaches here; it is stored, and then its step is recorded as the
      // latest user activity.
      AddAction(action);
      UserMakeAction(action.step);
      return ret;
    }

    #region AddAction
    private static T GetItem<T>(IList<T> items, int orderId)
      where T : class
    {
      // Negative or too-large order ids give null instead of throwing.
      if (orderId < 0 || orderId >= items.Count)
      {
        return null;
      }

      return items[orderId];
    }

    private static void RemoveItem<T>(IList<T> items, int orderId, int count)
      where T : FightItemInfo
    {
      var item = GetItem(items, orderId);
      if (item == null)
      {
        return;
      }

      // No lower clamp here; the availability check happens earlier, in TryAddUnitOrSpell.
      item.Count = item.Count - count;
    }

    private AddActionResult TryAddUnitOrSpell(int orderId,
      int count,
      Point point,
      TUserActionType actionType,
      IList<FightItemInfo> items)
    {
      var unit = GetItem(items, orderId);
      if (unit == null)
      {
        return AddActionError.ItemNotFound;
      }

      // Asking for more than is left gives the same ItemNotFound code; for example, requesting 5
      // when Count is 3 fails and no action is built.
      if (unit.Count < count)
      {
        return AddActionError.ItemNotFound;
      }
      // The action's step is the slot the users-actions queue gives from FStep + 1, the same value
      // CheckStep tested.
      var action = new FightActionRecord(actionType, unit, ActionsKey,
        FUsersActions.NextActionStep(FStep + 1, actionType), count, point);

      var ret = new AddActionResult();
      ret.Action = action;
      ret.Error = AddActionError.Succsess;
      return ret;
    }

    private AddActionResult TryAddUnit(int orderId, int count, Point point)
    {
      // Counts squads already on the field, not those still in stock; with the default cap, the
      // 51st squad is refused.
      if (FFightActors.AttackUnits.Count >= _maxAvailableSquads)
      {
        return AddActionError.OutOfCount;
      }
      // The point is adjusted before it is validated, so the stored action carries the adjusted
      // point.
      point = UpdateLandingPoint(point);

      if (!CheckLandingPosition(point))
      {
        return AddActionError.UnitLandingPlace;
      }

      return TryAddUnitOrSpell(orderId, count, point, TUserActionType.uatUnitLanding, _remainingActors.Units);
    }

    private AddActionResult TryAddSpell(int orderId, int count, Point point)
    {
      // Spell points are validated as given, with no adjustment.
      if (!CheckSpellLandingPosition(point))
      {
        return AddActionError.SpellLandingPlace;
      }

      return TryAddUnitOrSpell(orderId, count, point, TUserActionType.uatSpellUsing, _remainingActors.Spells);
    }

    private AddActionResult TryAddHero(int orderId, Point point)
    {
      point = UpdateLandingPoint(point);
      if (!CheckLandingPosition(point))
      {
        return AddActionError.UnitLandingPlace;
      }

      // Heroes land one at a time and are drawn from the HeroesAsItems view of the stock.
      return TryAddUnitOrSpell(orderId, 1, point, TUserActionType.uatHeroLanding, _remainingActors.HeroesAsItems);
    }

    private AddActionResult TrySetHeroTarget(int orderId, Point point)
    {
      // A target change needs a hero picked from Heroes that is already on the field (fight id 0
      // or more); no stock is consumed.
      var hero = GetItem(_remainingActors.Heroes, orderId);
      if (hero == null)
      {
        return AddActionError.ItemNotFound;
      }
      var fightId = FFightActors.GetHeroFightId(hero.OwnerId);
      if (fightId < 0)
      {
        return AddActionError.HeroNotFound;
      }

      var action = new FightActionRecord(TUserActionType.uatSetHeroTarget, hero, ActionsKey,
        FUsersActions.NextActionStep(FStep + 1, TUserActionType.uatSetHeroTarget), 1, point);

      var ret = new AddActionResult();
      ret.Action = action;
      ret.Error = AddActionError.Succsess;
      return ret;
    }

    #endregion

    private void RemoveItems(FightActionRecord action)
    {
      switch (action.type)
      {
        case TUserActionType.uatUnitLanding:
          RemoveItem(_remainingActors.Units, action.order, action.count);
          break;
        case TUserActionType.uatSpellUsing:
          RemoveItem(_remainingActors.Spells, action.order, action.count);
          break;
        case TUserActionType.uatHeroLanding:
          RemoveItem(_remainingActors.Heroes, action.order, action.count);
          break;
        case TUserActionType.uatSetHeroTarget:
          // Hero-target actions spend nothing; they only record the step of the latest one.
          LastHeroMoveStep = action.step;
          break;
        case TUserActionType.uatNone:
          break;
      }
    }

    protected void UserMakeAction(int step)
    {
      // One-time work on the first user action: pin the start step to the current step if it is
      // unset, and mark the fight as started.
      if (!UserMadeAction)
      {
        UserMadeAction = true;
        if (FStartStep < 0)
        {
          FStartStep = FStep;
        }

        if (!FightStarted)
        {
          FightStarted = true;
        }
      }

      // Updated on every action, not only the first.
      LastActionStep = step;
    }

    protected override void StopFight()
    {
      // Ends on the current step; the base MakeNextStep then sees Step >= EndStep and switches to
      // Ended in the same call.
      EndFight(FStep);
    }

    public override void MakeNextStep()
    {
      base.MakeNextStep();

      // Covers fights started by stepping rather than by a user action; TFight.MakeNextStep sets
      // FightStarted, so the first step taken pins the start.
      if (FStartStep == -1 && FightStarted)
        FStartStep = FStep;
    }

    public override int RemainingSteps
    {
      get
      {
        int result;
        if (FStartStep < 0)
        {
          result = DEFAULT_FIGHT_STEPS - FStep;
        }
        else
        {
          // Example: with the start pinned at step 10 and the current step at 100, 720 + 10 - 100
          // = 630 steps remain.
          result = DEFAULT_FIGHT_STEPS + FStartStep - FStep;
        }
        return result;
      }
    }
  }
}
