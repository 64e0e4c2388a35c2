/*
 * Shared behavior for defending units placed by a building. These units target only attacking
 * units, and they wander when they have no target. Subclasses provide the pathing through
 * SetUnitPathDefault and SetRandomPointToGo, which FindTargetDefault and OnTargetNotFound call.
 * After the home building leaves the live Buildings map, the first search radius grows from 72 to
 * 10000, so the unit hunts attackers anywhere.
 */
using System;
using Locations.Battle.Mediator;
using Pirates.Records;

namespace Locations.Battle
{
    public abstract class FightUnitDefense : TFightUnit
    {
        /// <summary>
        /// Search radius for attacking units while the home building still stands. It is always
        /// passed as the third SelectTargetUnit argument.
        /// </summary>
        public const int MAX_TRIGGER_ON_ATK_UNIT_RANGE = 72;
        /// <summary>
        /// Once this flag is set it stays true, so the Buildings lookup stops after the first miss.
        /// </summary>
        private bool _buildingDestroyed;
        protected TDefenseUnitLandingInfo _landingInfo;
        private FightBuffsInfo _buffs;

        public abstract void SetUnitPathDefault(TFightUnitBase toUnit);

        public abstract void SetRandomPointToGo();

        protected FightUnitDefense(FightItemInfo unitInfo, TFightActors fightActors, TDefenseUnitLandingInfo landingInfo, TFightContext fightInfo) : base(TActorType.atDefenseUnit, unitInfo, landingInfo.LandingCoords, unitInfo.Count, fightActors, fightInfo)
        {
            _buildingDestroyed = false;
            _landingInfo = landingInfo;
        }

        public override void OnDamageEnded()
        {
        }

        public override TFightUnitActorType FightActorType
        {
            get
            {
                return TFightUnitActorType.Defense;
            }
        }

        protected void FindTargetDefault()
        {
            if (!_buildingDestroyed)
            {
                // The home building counts as destroyed when its fight id is no longer a key in
                // Buildings.
                _buildingDestroyed = !FFightActors.Buildings.ContainsKey(_landingInfo.BuildingFightOID);
            }
            // targetUnit stays non-null only when the current target is an attacking unit still
            // present in AttackUnits.
            TFightUnitBase targetUnit;
            if (FTargetInfo.TargetType != TActorType.atAttackUnit || !FFightActors.AttackUnits.TryGetValue(FTargetInfo.TargetId, out targetUnit))
            {
                targetUnit = null;
            }
            TFightUnitBase fUnit;
            fUnit = SelectTargetUnit(FFightActors.AttackUnits, _buildingDestroyed ? 10000 : MAX_TRIGGER_ON_ATK_UNIT_RANGE, MAX_TRIGGER_ON_ATK_UNIT_RANGE, targetUnit);
            if (fUnit != null)
            {
                FTargetInfo.TargetId = fUnit.FightObjectId;
                FTargetInfo.TargetType = TActorType.atAttackUnit;
                // The path is looked up again by the id just stored, so it goes to the unit that
                // was selected.
                SetUnitPathDefault(FFightActors.AttackUnits[FTargetInfo.TargetId]);
            }
        }

        protected override bool AttackAvailable()
        {
            // Base defenders never attack; the ground and air subclasses override this with range
            // checks.
            return false;
        }

        protected override void OnTargetNotFound()
        {
            // An idle unit picks a new wander point only when CheckRandomForZero(5) passes. It
            // then moves in the same step if that point produced a path.
            if (!FIsMoving && FFightActors.CheckRandomForZero(5))
            {
                SetRandomPointToGo();
            }
            if (FIsMoving)
            {
                MoveToTarget();
            }
        }

        public override int Hash()
        {
            // Adding the landing info hash makes the unit's hash depend on its trigger point,
            // landing point and range.
            return base.Hash() + _landingInfo.Hash;
        }

        public override void Dispose()
        {
            base.Dispose();
            _landingInfo = null;
        }

        protected override FightBuffsInfo GetBuffs()
        {
            // Built on first call from the defender's buffs for this unit's MarchId, then cached
            // in _buffs.
            return _buffs ?? (_buffs = new FightBuffsInfo(FFightInfo.Defender.GetBuffs(FItem.MarchId)));
        }
    }
}
