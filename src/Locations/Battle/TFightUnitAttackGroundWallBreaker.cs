/*
 * Single-use ground attacker. It ends itself after its attack finishes and ignores defending units
 * while buildings of its preferred kind remain. OnRemove runs the base removal only if it never
 * tried to attack, or if the fight is rewinding.
 */
using Injection;

namespace Locations.Battle
{
    public class TFightUnitAttackGroundWallBreaker : TFightUnitAttackGround
    {
        [Inject]
        private TFight _fight;

        private bool _attacked;

        public TFightUnitAttackGroundWallBreaker(FightActionRecord AActionInfo, TFightActors AFightActors, TFightContext AFightInfo)
            : base(AActionInfo, AFightActors, AFightInfo)
        {
        }

        public override void AddDamage()
        {
            // The flag is captured before base.AddDamage, so the end of an attack shows up as a
            // true-to-false change.
            bool isAttacking = FIsAttacking;
            base.AddDamage();
            if (isAttacking && !FIsAttacking)
            {
                FNeedRemove = true;
                // Count 0 together with FNeedRemove removes the whole unit.
                Count = 0d;
            }
        }

        public override bool CanSelectDefenseUnit()
        {
            // Defenders become eligible only when no preferred buildings remain and the base
            // conditions also hold.
            return FFightActors.GetBuildingsCount(FPreferredTarget) == 0 && base.CanSelectDefenseUnit();
        }

        protected override void TryStartAttack()
        {
            // Set on every attempt, before the base call, whether or not an attack starts.
            _attacked = true;
            base.TryStartAttack();
        }

        public override void OnRemove()
        {
            if(!_attacked || _fight.IsRewind)
            {
                base.OnRemove();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _fight = null;
        }
    }
}
