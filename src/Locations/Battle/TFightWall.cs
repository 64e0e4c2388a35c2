/*
 * Wall actor that belongs to the defender. It has no per-step behaviour and only takes damage.
 * Count holds remaining hp as a fraction of the level's hitpoints. OnDamage lowers it, updates the
 * health bar and marks the wall for removal at zero. OnRemove then clears the wall from path
 * searching, flags the geodata as changed and triggers the mediator's Die.
 */
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;

namespace Locations.Battle
{
    public class TFightWall : TFightWallBase
    {
        protected TFightActors FFightActors;
        protected TFightContext FFightInfo;

        public TFightWall(FightBuildingInfo ABaseBuilding, TFightActors AFightActors, TFightContext AFightInfo)
            : base(ABaseBuilding)
        {
            FFightActors = AFightActors;
            FFightInfo = AFightInfo;
            // A wall that starts with zero hp is marked for removal right away.
            FNeedRemove = MathHelper.IsZero(Count);
        }

        protected override int GetOwnerId()
        {
            return FFightInfo.DefenderId;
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
            FFightActors.PathSearcher.RemoveWall(FGeodataPoint);
            FFightActors.GeodataChanged = true;
            Mediator.Die();
        }

        public override void OnDamageEnded()
        {
        }

        /// <summary>
        /// Damage is counted in the same units as Count, a fraction of hitpoints. For example, with
        /// 1000 hitpoints, Count 0.5 and damage 0.2 leave 0.3, show 300/1000 and return 0. Damage
        /// 0.4 clamps Count to 0 and returns 1. An already destroyed wall returns 0 at once, so it
        /// is not counted twice.
        /// </summary>
        public override int OnDamage(double damage)
        {
            if (MathHelper.IsZero(Count))
                return 0;

            Count -= damage;
            if (Count < 0)
                Count = 0;
            FNeedRemove = MathHelper.IsZero(Count);
            Mediator.SetHealth(MathHelper.Round(Count * FInfoLevel.hitpoints), FInfoLevel.hitpoints);
            return FNeedRemove ? 1 : 0;
        }

        public override void Dispose()
        {
            base.Dispose();
            FFightActors = null;
        }

        /// <summary>
        /// Builds the buffs lazily on first use from the defender's buffs for -1, then reuses them.
        /// </summary>
        protected override FightBuffsInfo GetBuffs()
        {
            return _buffs ?? (_buffs = new FightBuffsInfo(FFightInfo.Defender.GetBuffs(-1)));
        }
        
        protected override GameObjectType GetGOType()
        {
            return GameObjectType.Building;
        }

        private FightBuffsInfo _buffs;
    }
}
