/*
 * A tutorial version of the realtime fight. Actions are accepted at any step, and the fight ends
 * in the same step its end condition holds, without setting an end step. It never counts as an
 * auto fight and reports no remaining time.
 */
using Locations.Logics;

namespace Locations.Battle
{
  public class TFightTutorial : FightRealtime
  {
    public TFightTutorial(TFightContext fightContext)
      : base(fightContext)
    {
    }

    public override void MakeNextStep()
    {
      if (State != FightState.Active)
      {
        return;
      }
      ActionsPerStep();
      FightStarted = true;

      if (NeedEnd)
      {
        StopFight();
      }
    }

    public override int RemainingSteps
    {
      get { return DEFAULT_FIGHT_STEPS - FStep; }
    }

    public override float BattleRemainingTime
    {
      get { return float.NaN; }
    }

    public override bool IsValidByState(FightItemInfo item, BattleMember attacker)
    {
      // Tutorial items must also carry an object id other than -1.
      return item.OwnerId == attacker.Id && item.ObjectId != -1;
    }

    protected override bool CheckStep(TUserActionType actionType)
    {
      return true;
    }

    protected override void StopFight()
    {
      State = FightState.Ended;
    }

    public override bool IsAutoFight
    {
      get { return false; }
    }
  }
}
