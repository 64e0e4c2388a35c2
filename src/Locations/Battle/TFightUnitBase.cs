/*
 * Abstract base for every fight unit. Subclasses supply movement type, path, visibility, counts,
 * hit points and target through abstract getters, and public properties wrap these. Injected
 * services provide the mediator factory, the fight context and the unit records. Because
 * InitializeView and IsHero use them, they must be injected before those are used. Boost hooks and
 * SetTarget do nothing here so that subclasses can override them.
 */
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates.Records;
using Pirates.Types;
using Pirates;
using Records.Initialization;

namespace Locations.Battle
{
    public abstract class TFightUnitBase : TFightActor
    {

        [Injection.Inject]
        private FightUnitMediatorFactory _mediatorFactory;

        [Injection.Inject]
        private CoordinateConverter _converter;

        [Injection.Inject]
        private FightContext _fightContext;

        [Injection.Inject]
        private UnitRecordMap _unitRecordMap;

        private TFightDamagesFactory _damagesFactory;
        public abstract TMoveType GetMoveType();
        public abstract UnitPath GetPath();
        public abstract bool GetIsInvisible();
        public abstract void Freeze();
        public abstract void RemoveByTrap(DamageRecord damageInfo);
        protected abstract int GetMaxCnt();
        protected abstract int GetCnt();
        protected abstract int GetCurrHp();
        protected abstract int GetMaxHp();
        public abstract TFightActor GetTargetActor();

        
        /// <summary>
        /// The actor base also receives the coords divided by 8 as a PointF.
        /// </summary>
        protected TFightUnitBase(TActorType actorType, int id, int level, int damageId, Point coords) : base(actorType, id, level, damageId, coords, new PointF(coords) / 8f) { 
        }
        public bool IsHero {
            get {
                // Looks up the unit record by ActorId on every call.
                return _unitRecordMap.GetById(ActorId).IsHero;
            }
        }
        public virtual int OwnerId {
            get {
                return 0;
            }
        }
        public virtual void SetTarget(int targetId) { 
        }
        public TMoveType MoveType {
            get {
                return GetMoveType();
            }
        }
        public bool Invisible {
            get {
                return GetIsInvisible();
            }
        }
        public UnitPath Path {
            get {
                return GetPath();
            }
        }
        public int MaxCnt {
            get {
                return GetMaxCnt();
            }
        }
        public int Cnt {
            get {
                return GetCnt();
            }
        }
        public int CurrHp {
            get {
                return GetCurrHp();
            }
        }
        public int MaxHp {
            get {
                return GetMaxHp();
            }
        }
        public override void ApplyImmediateBoosts() {
        }
        public virtual void ApplyStatsModifier(TStatsModifier type, int param) { 
        }
        public override void ApplyStepBoosts() {
        }
        internal virtual void InitializeView(int objectId) {
            // Needs _mediatorFactory, which is injected; the factories call Inject before
            // InitializeView.
            Mediator = _mediatorFactory.Instantiate<FightUnitMediator>(this, objectId);
        }
        
        protected FightUnitMediator UnitMediator {
            get {
                return (FightUnitMediator)Mediator;
            }
        }
        protected FightUnitMediatorFactory MediatorFactory {
            get {
                return _mediatorFactory;
            }
        }
        protected TFightDamagesFactory DamagesFactory {
            get {
                // Created from the fight context on first access and cached until Dispose.
                return _damagesFactory ?? (_damagesFactory = _fightContext.Instance<TFightDamagesFactory>());
            }
        }
        public override void Dispose() {
            base.Dispose();
            // The mediator is disposed after the actor base, then cleared so a second Dispose
            // skips it.
            if (Mediator != null) {
                Mediator.Dispose();
                Mediator = null;
            }
            _mediatorFactory = null;
            _converter = null;
            _fightContext = null;
            _damagesFactory = null;
        }
    }
}
