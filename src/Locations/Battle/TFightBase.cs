/*
 * Holds the step engine shared by all fight types. InitializeFight pulls the per-fight services
 * from the injected fight context and must run before any step. ActionsPerStep then advances the
 * step counter and runs damage, removal, user actions, landings and actor behaviour in a fixed
 * order, adding actor state to a running hash after each step. MakeNextStep is empty here;
 * GoToStep repeats it with IsRewind set. Dispose releases the services through FinalizeFight.
 */
using System;
using Injection;
using Locations.Battle.Mediator;
using Locations.Logics;
using Locations.PathSearchers;
using Pirates;
using Logger = Common.Utilities.Logger;
using Random = Locations.PathSearchers.Random;

namespace Locations.Battle
{
  public class TFightBase : IDisposable
  {
    [Inject]
    protected PlayerProfile _playerProfile;

    [Inject]
    protected FightContext _fightContext;

    protected TFightContext FFightInfo;

    protected bool FIsInited;

    /// <summary>
    /// Current step; -1 before the first step, so the first ActionsPerStep call makes it 0.
    /// </summary>
    protected int FStep;

    protected Random FRandom;

    protected TFightDamages FDamages;

    protected PathSearcher FPathSearcher;

    protected TFightActors FFightActors;

    protected TUsersActions FUsersActions;

    /// <summary>
    /// Running hash of actor state, fed once per step from step 1 onward.
    /// </summary>
    protected FightHash _hash;

    protected MissmatchInfo exceptionInfo;

    protected TFightBase(TFightContext fightInfo)
    {
      FFightInfo = fightInfo;
      FIsInited = false;
      FStep = -1;
      FDamages = null;
      FPathSearcher = null;
      FUsersActions = null;
      FFightActors = null;
      exceptionInfo = fightInfo.ExcInfo;
    }

    public TFightContext Context
    {
      get { return FFightInfo; }
    }

    #region IDisposable

    public virtual void Dispose()
    {
      FinalizeFight();
    }

    #endregion IDisposable

    /// <summary>
    /// Бой с точки зрения атакера
    /// </summary>
    public bool ViewFromAttacker { get; private set; }

    public virtual void InitializeFight()
    {
      // Each service comes from the fight context; the path searcher is given the same Random
      // instance, so path choices use the fight's random source.
      FDamages = _fightContext.Instance<TFightDamages>();
      FPathSearcher = _fightContext.Instance<PathSearcher>();
      FFightActors = _fightContext.Instance<TFightActors>();
      FRandom = _fightContext.Instance<Random>();
      FUsersActions = _fightContext.Instance<TUsersActions>();
      FPathSearcher.Random = FRandom;
      // Buildings and defense landings are added only after FFightActors has been fetched above.
      FFightActors.AddBuildings();
      FFightActors.AddDefenseUnitsLandings();

      _hash = new FightHash(true);
      // FinalizeFight disposes the services only while this flag is set.
      FIsInited = true;
    }

    protected virtual void FinalizeFight()
    {
      // Services are disposed once; clearing the flag makes a second Dispose skip this block,
      // while the references below are cleared every time.
      if (FIsInited)
      {
        FFightActors.Dispose();
        FPathSearcher.Dispose();
        FDamages.Dispose();
        FUsersActions.Dispose();

        FIsInited = false;
      }

      exceptionInfo = null;

      _fightContext = null;
      FRandom = null;
      FPathSearcher = null;
      FDamages = null;
      FFightActors = null;
      FUsersActions = null;
    }

    #region MakeStep

    private void ApplyUserActions()
    {
      FUsersActions.ApplyActions(FStep);
    }

    private void ProcessUnitsLandings()
    {
      FFightActors.UnitsLandings.ActionPerStep();
    }

    private void MakeSpellsStepActions()
    {
      FFightActors.Spells.ActionsPerStep(FStep, exceptionInfo);
    }

    private void MakeTrapsStepActions()
    {
      FFightActors.Traps.ActionsPerStep(FStep, exceptionInfo);
    }

    private void MakeBuildingsStepActions()
    {
      FFightActors.Buildings.ActionsPerStep(FStep, exceptionInfo);
    }

    private void MakeDefenseUnitsStepActions()
    {
      FFightActors.DefenseUnits.ActionsPerStep(FStep, exceptionInfo);
    }

    private void MakeAttackUnitsStepActions()
    {
      FFightActors.AttackUnits.ActionsPerStep(FStep, exceptionInfo);
    }

    private void BeforeStepActions()
    {
      FFightActors.AttackUnits.BeforeStepActions();
      FFightActors.DefenseUnits.BeforeStepActions();
      FFightActors.DefenseBuildings.BeforeStepActions();
      FFightActors.Spells.BeforeStepActions();
    }

    private void ApplyImmediateBoosts()
    {
      FFightActors.AttackUnits.ApplyImmediateBoosts();
      FFightActors.DefenseUnits.ApplyImmediateBoosts();
      FFightActors.Spells.ApplyImmediateBoosts();
    }

    private void AfterStepActions()
    {
      // Clears the flag that building removal sets during the step.
      FFightActors.GeodataChanged = false;
    }

    private void ApplyStepBoosts()
    {
      FFightActors.AttackUnits.ApplyStepBoosts();
      FFightActors.DefenseUnits.ApplyStepBoosts();
      FFightActors.Spells.ApplyStepBoosts();
    }

    private void AddDamages()
    {
      FFightActors.AttackUnits.AddDamages();
      FFightActors.DefenseUnits.AddDamages();
      FFightActors.DefenseBuildings.AddDamages();
      FFightActors.Spells.AddDamages();
      FFightActors.Traps.AddDamages();
      FFightActors.Walls.AddDamages();
    }

    private void ApplyDamages()
    {
      FDamages.ApplyDamages();
    }

    private void RemoveDestroyedActors()
    {
      FFightActors.AttackUnits.RemoveDestroyed(true);
      FFightActors.DefenseUnits.RemoveDestroyed(true);
      FFightActors.Buildings.RemoveDestroyed(true);
      FFightActors.DefenseBuildings.RemoveDestroyed(false);
      FFightActors.Traps.RemoveDestroyed(true);
      FFightActors.Spells.RemoveDestroyed(true);
      FFightActors.Walls.RemoveDestroyed();
    }

    private void UpdateHash()
    {
      FFightActors.AddStepHash(_hash, FStep);
    }

    protected virtual void ActionsPerStep()
    {
      // FStep starts at -1, so step 0 only sets the damage step and runs no simulation or hashing.
      FStep++;
      FDamages.SetStep(FStep);
      if (FStep > 0)
      {
        try
        {
          // Damage is queued and applied, and destroyed actors are removed, before anything acts,
          // so actors act on the state left after this step's damage.
          BeforeStepActions();

          ApplyImmediateBoosts();
          AddDamages();
          ApplyDamages();
          RemoveDestroyedActors();

          // Once every building and defense unit is gone, user actions, landings and actor
          // behaviour stop; only damage and removal keep running.
          if (!FFightActors.Buildings.IsEmpty || !FFightActors.DefenseUnits.IsEmpty)
          {
            ApplyUserActions();
            ProcessUnitsLandings();
            MakeTrapsStepActions();
            ApplyStepBoosts();

            MakeBuildingsStepActions();
            MakeSpellsStepActions();
            MakeAttackUnitsStepActions();
            MakeDefenseUnitsStepActions();
            AfterStepActions();
          }
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
        UpdateHash();
      }
    }

    #endregion

    public virtual void MakeNextStep()
    {
    }

    public virtual void GoToStep(int step)
    {
      IsRewind = true;
      try
      {
        var prevStep = FStep;
        // Stops early when a step leaves FStep unchanged, as when a fight that is not Active
        // returns without stepping, so the loop cannot spin forever.
        while (FStep < step)
        {
          MakeNextStep();
          if (prevStep == FStep)
          {
            break;
          }

          prevStep = FStep;
        }
      }
      finally
      {
        IsRewind = false;
      }
    }

    public bool IsRewind { get; protected set; }

    public FightUnitMediator GetAttackerHero(int heroId, int ownerId)
    {
      var hero = FFightActors.AttackUnits.GetByUnitId(heroId, ownerId);
      if (hero != null)
      {
        return hero.Mediator as FightUnitMediator;
      }

      return null;
    }

    /// <summary>
    /// Получить целевой объукт героя.
    /// </summary>
    public int GetAttackHeroTargetObjectId(int heroId, int ownerId)
    {
      var hero = FFightActors.AttackUnits.GetByUnitId(heroId, ownerId);
      if (hero != null)
      {
        return hero.GetTargetActor().FightObjectId;
      }

      // -1 when no attacking unit matches the id and owner.
      return -1;
    }

    protected Point UpdateLandingPoint(Point point)
    {
      // Returns the point as adjusted by the path searcher; landing checks then validate the
      // adjusted point.
      return FPathSearcher.UpdateLangingPosition(point);
    }

    public bool CheckLandingPosition(Point point)
    {
      return FPathSearcher.CheckLandingPosition(point);
    }

    public bool CheckSpellLandingPosition(Point point)
    {
      return FPathSearcher.CheckSpellLandingPosition(point);
    }

    public TBoolMatrix NotLandingGeodata()
    {
      return FPathSearcher.NotLandingGeodata;
    }
  }
}
