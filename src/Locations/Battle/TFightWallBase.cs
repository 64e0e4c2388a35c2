/*
 * Base class for wall actors. It reads stats from the building's level record and stores hp in
 * Count, as a fraction of that level's hitpoints. InitializeView creates a FightWallMediator
 * through the injected factory and sets it as the actor's Mediator. It must run after injection,
 * as TFightWallsFactory does. Hash adds the geodata cell and the current hp so fight states can be
 * compared step by step.
 */
using Injection;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates;
using Pirates.Records;
using Pirates.Types;

namespace Locations.Battle
{
    public abstract class TFightWallBase : TFightActor
    {
        [Inject]
        protected FightBuildingMediatorFactory _visualFightMediatorFactory;

        protected FightBuildingMediator _visualMediator;
        protected BuildingRecord FInfo;
        protected BuildingLevelRecord FInfoLevel;
        protected FightBuildingInfo FBaseBuilding;
        protected Point FGeodataPoint;
        protected double Count;

        protected TFightWallBase(FightBuildingInfo baseBuilding)
            : base(TActorType.atWall, baseBuilding.Id, baseBuilding.Level, baseBuilding.InfoLevel.damageTypeId,
                   baseBuilding.CenterCoords, baseBuilding.Coords)
        {
            FInfo = baseBuilding.Info;
            FInfoLevel = baseBuilding.InfoLevel;
            FBaseBuilding = baseBuilding;
            FGeodataPoint = FBaseBuilding.Coords;
            // For example, Hp 750 with 1000 hitpoints gives Count 0.75.
            Count = ((double)baseBuilding.Hp) / FInfoLevel.hitpoints;
        }

        public virtual void InitializeView(int objectId)
        {
            Mediator = _visualMediator = _visualFightMediatorFactory.Instantiate<FightWallMediator>(this, objectId, FBaseBuilding);
        }

        public Point GeodataCoords
        {
            get { return FGeodataPoint; }
        }

        /// <summary>
        /// Adds the hp converted back to points. For example, Count 0.75 × 1000 adds 750.
        /// </summary>
        public override int Hash()
        {
            return base.Hash() + FGeodataPoint.Hash + MathHelper.Round(Count * FInfoLevel.hitpoints);
        }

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

        /// <summary>
        /// A wall counts as 1 while any hp remains, and as 0 after that.
        /// </summary>
        protected override int GetAliveCount()
        {
            return MathHelper.IsZero(Count) ? 0 : 1;
        }

        protected override int GetMarchId()
        {
            return -1;
        }

        protected override int GetDestroyExp()
        {
            return FInfoLevel.destroyExp;
        }

        /// <summary>
        /// Runs base.Dispose first, then disposes the mediator and clears the references.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (Mediator != null)
            {
                Mediator.Dispose();
                Mediator = null;
            }

            _visualFightMediatorFactory = null;
            _visualMediator = null;

            FInfo = null;
            FInfoLevel = null;
            FBaseBuilding = null;
        }
    }
}
