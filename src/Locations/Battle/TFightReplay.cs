/*
 * A fight that adds no action handling, so TryAddAction keeps the base NotImplemented result; it
 * ends on the step its end condition is met and counts down like the realtime fight.
 */
namespace Locations.Battle
{
  public class TFightReplay : TFight
  {
    public TFightReplay(TFightContext info)
      : base(info)
    {
    }

    protected override void StopFight()
    {
      EndFight(FStep);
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
          result = DEFAULT_FIGHT_STEPS + FStartStep - FStep;
        }

        return result;
      }
    }

    public override float BattleRemainingTime
    {
      get
      {
        return RemainingSteps * STEP_TIME / 1000f;
      }
    }
  }
}
