/*
 * Abstract base for every fight participant. It stores the identity, level, damage id and the two
 * coordinate sets given at construction. Combat stats (damage, hp, defense, alive count, owner,
 * march, experience, buffs, object type) are properties that forward to abstract getters each
 * subclass supplies. TFightActorsList calls the per-step phase methods on each stored actor, reads
 * NeedRemove to drop actors, and feeds Hash into the per-step fight hash.
 */
using System;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates.Types;

namespace Locations.Battle {
    public abstract class TFightActor : IDisposable {
        /// <summary>
        /// Stays -1 until a collection registers the actor; TFightActors then overwrites it with
        /// the key returned by the All* list's Add.
        /// </summary>
        protected int FFightObjectId;
        protected TActorType FActorType;
        protected int FActorId;
        protected int FActorLevel;
        /// <summary>
        /// Center coords used by Coords and CheckDist; FLocationCoords is a separate float position
        /// that only Position and PositionF return.
        /// </summary>
        protected Point FCoords;
        protected int FDamageId;
        /// <summary>
        /// Only subclasses set this; TFightActorsList.RemoveDestroyed reads it through NeedRemove
        /// and takes the actor out of that list.
        /// </summary>
        protected bool FNeedRemove;
        protected PointF FLocationCoords;

        protected abstract double GetDamage();
        protected abstract double GetHp();
        protected abstract double GetDefense();
        protected abstract int GetAliveCount();
        protected abstract int GetOwnerId();
        protected abstract int GetMarchId();
        protected abstract int GetDestroyExp();
        public abstract void BeforeStepActions();
        public abstract void ApplyImmediateBoosts();
        public abstract void AddDamage();
        public abstract void ApplyStepBoosts();

        public abstract void ActionsPerStep();

        public abstract int OnDamage(double damage);
        public abstract void OnRemove();
        public abstract void OnDamageEnded();
        protected abstract FightBuffsInfo GetBuffs();
        protected abstract GameObjectType GetGOType();

        protected TFightActor(TActorType actorType, int id, int level, int damageId, Point centerCoords, PointF locationCoords) {
            FFightObjectId = -1;
            FActorType = actorType;
            FActorId = id;
            FActorLevel = level;
            FCoords = centerCoords;
            FLocationCoords = locationCoords;
            FDamageId = damageId;
            FNeedRemove = false;
        }

        public virtual FightMediator Mediator {
            get;
            protected set;
        }
        public int FightObjectId {
            get {
                return FFightObjectId;
            }
            set {
                FFightObjectId = value;
            }
        }
        public int ActorId {
            get {
                return (FActorId);
            }
        }
        public int ActorLevel {
            get {
                return (FActorLevel);
            }
        }
        public TActorType ActorType {
            get {
                return (FActorType);
            }
        }
        public Point Coords {
            get {
                return (FCoords);
            }
        }
        public int DamageId {
            get {
                return (FDamageId);
            }
        }
        public virtual bool NeedRemove {
            get {
                return (FNeedRemove);
            }
        }

        public double Damage {
            get {
                return (GetDamage());
            }
        }
        public double Hp {
            get {
                return (GetHp());
            }
        }
        public double Defense {
            get {
                return (GetDefense());
            }
        }
        public int AliveCount {
            get {
                return (GetAliveCount());
            }
        }
        public int OwnerId {
            get {
                return (GetOwnerId());
            }
        }
        public int MarchId {
            get {
                return (GetMarchId());
            }
        }
        public int DestroyExp {
            get {
                return (GetDestroyExp());
            }
        }
        public virtual FightBuildingInfo BaseBuilding {
            get;
            protected set;
        }
        public virtual Point Position {
            get { return (Point) FLocationCoords; }
        }
        public virtual PointF PositionF {
            get { return FLocationCoords; }
        }
        public virtual TFightUnitActorType FightActorType {
            get { return TFightUnitActorType.None; }
        }

        /// <summary>
        /// The distance test uses the center coords of both actors, not their float positions; the
        /// range rule itself lives in MathHelper.CoordsInRange.
        /// </summary>
        protected bool CheckDist(TFightActor toActor, int dist) {
            return MathHelper.CoordsInRange(FCoords, toActor.Coords, dist);
        }

        /// <summary>
        /// A plain sum of the state fields, so different states can give the same value: id 3 with
        /// level 2 sums the same as id 2 with level 3. The boolean adds 1 when removal is pending.
        /// TFightActorsList.AddStepHash records this value for each actor on each step.
        /// </summary>
        public virtual int Hash() {
            return FFightObjectId + (int) FActorType + FActorId + FActorLevel + FCoords.Hash + FDamageId + Convert.ToInt32(FNeedRemove);
        }

        public virtual void Dispose() {
            FLocationCoords = null;
        }

        public FightBuffsInfo Buffs {
            get {
                return GetBuffs();
            }
        }
        public GameObjectType ObjectType {
            get {
                return (GetGOType());
            }
        }
    }
}
