/*
 * Common base for fight buildings. It turns the stored hit points into Count, the share of full
 * hit points left, and derives the alive count and hash from it. The view mediator is created in
 * InitializeView, which subclasses override to choose another mediator type. The mediator must
 * exist before OnRemove calls Die on it. The per-step hooks are empty here.
 */
using Injection;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates.Records;
using Pirates.Types;

namespace Locations.Battle
{
  public abstract class TFightBuildingBase : TFightActor
  {
    [Inject]
    private FightBuildingMediatorFactory _mediatorFactory;

    [Inject]
    private FightContext _fightContext;

    /// <summary>
    /// Created on first use through DamageFactory.
    /// </summary>
    private TFightDamagesFactory _damageFactory;

    protected BuildingRecord FInfo;
    protected BuildingLevelRecord FInfoLevel;

    protected FightBuildingInfo FBaseBuilding;

    /// <summary>
    /// Share of full hit points left: 1 is undamaged, 0 is destroyed.
    /// </summary>
    protected double Count;

    protected Point FGeodataPoint;

    protected bool FIsInvisible;

    protected TFightBuildingBase(FightBuildingInfo baseBuilding)
      : base(TActorType.atBuilding, baseBuilding.BuildingId, baseBuilding.Level,
        baseBuilding.InfoLevel.damageTypeId, baseBuilding.CenterCoords, baseBuilding.Coords)
    {
      FBaseBuilding = baseBuilding;
      FInfo = baseBuilding.Info;
      FInfoLevel = baseBuilding.InfoLevel;
      FGeodataPoint = baseBuilding.Coords;
      // For example, 600 stored hp against 1200 level hitpoints gives 0.5; the 1d factor keeps the
      // division in double.
      Count = 1d*FBaseBuilding.Hp/FInfoLevel.hitpoints;
      FIsInvisible = false;

      // A building that starts with no hit points is marked for removal at once.
      FNeedRemove = MathHelper.IsZero(Count);
    }

    public override void OnDamageEnded()
    {
    }

    public override TFightUnitActorType FightActorType
    {
      get { return TFightUnitActorType.Defense; }
    }

    internal virtual void InitializeView(int objectId)
    {
      Mediator = _mediatorFactory.Instantiate<FightBuildingMediator>(this, objectId, FBaseBuilding);
    }

    protected TFightDamagesFactory DamageFactory
    {
      get { return _damageFactory ?? (_damageFactory = _fightContext.Instance<TFightDamagesFactory>()); }
    }

    protected FightBuildingMediatorFactory MediatorFactory
    {
      get { return _mediatorFactory; }
    }

    public override FightBuildingInfo BaseBuilding
    {
      get { return FBaseBuilding; }
    }

    public bool IsInvisible
    {
      get { return FIsInvisible; }
    }

    public Point GetNearestCoords(Point aFromPoint)
    {
      var ret = new Point();
      // Clamps the point into the square of FightHalfSize around the building's coordinates;
      // coords (10,10) with half size 2, from (20,9), give (12,9).
      ret.x = MathHelper.EnsureRange(aFromPoint.x, FCoords.x - FInfo.FightHalfSize, FCoords.x + FInfo.FightHalfSize);
      ret.y = MathHelper.EnsureRange(aFromPoint.y, FCoords.y - FInfo.FightHalfSize, FCoords.y + FInfo.FightHalfSize);
      return ret;
    }

    public virtual void Freeze()
    {
    }

    #region TFightActorData

    protected override double GetDamage()
    {
      return FInfoLevel.damage;
    }

    protected override double GetHp()
    {
      return FInfoLevel.hitpoints;
    }

    protected override double GetDefense()
    {
      return FInfoLevel.defense;
    }

    protected override int GetAliveCount()
    {
      // The alive count is 1 while any hit points remain and 0 otherwise.
      return
        MathHelper.IsZero(Count) ? 0 : 1;
    }

    protected override int GetMarchId()
    {
      return -1;
    }

    protected override int GetDestroyExp()
    {
      return FInfoLevel.destroyExp;
    }

    public override void BeforeStepActions()
    {
    }

    public override void ApplyImmediateBoosts()
    {
    }

    public override void AddDamage()
    {
    }

    public override void ApplyStepBoosts()
    {
    }

    public override void ActionsPerStep()
    {
    }

    public override void OnRemove()
    {
      Mediator.Die();
    }

    public override int Hash()
    {
      // Adds the geodata point hash, the invisible flag as 0 or 1, and the current hit points;
      // Count 0.5 of 1200 adds 600.
      return base.Hash()
             + FGeodataPoint.Hash
             + System.Convert.ToInt32(FIsInvisible)
             + MathHelper.Round(Count*FInfoLevel.hitpoints);
    }

    public override void Dispose()
    {
      base.Dispose();
      _mediatorFactory = null;
      _fightContext = null;
      _damageFactory = null;
      FInfo = null;
      FInfoLevel = null;
      FBaseBuilding = null;
    }

    #endregion

    protected override FightBuffsInfo GetBuffs()
    {
      return null;
    }

    protected override GameObjectType GetGOType()
    {
      return GameObjectType.Building;
    }
  }
}
