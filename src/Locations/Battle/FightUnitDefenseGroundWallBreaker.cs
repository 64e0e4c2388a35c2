/*
 * Single-use ground defender. After an attack it started has ended, it marks itself for removal
 * with a count of zero. OnRemove runs the base removal only if the unit never tried to attack, or
 * if the fight is rewinding.
 */
using Injection;

namespace Locations.Battle
{
    public class FightUnitDefenseGroundWallBreaker : FightUnitDefenseGround
    {
        /// <summary>
        /// Supplied by injection. It is read only in OnRemove to check IsRewind.
        /// </summary>
        [Inject]
        private TFight _fight;

        private bool _attacked;

        public FightUnitDefenseGroundWallBreaker(FightItemInfo unitInfo, TFightActors AFightActors, 
            TDefenseUnitLandingInfo ALadingInfo, TFightContext AFightInfo) : base(unitInfo, AFightActors, ALadingInfo, 
                AFightInfo)
        {
        }

        public override void AddDamage()
        {
            // The attacking flag is captured before base.AddDamage, so the true-to-false change
            // across that call can be detected.
            bool isAttacking = FIsAttacking;
            base.AddDamage();
            if (isAttacking && !FIsAttacking)
            {
                FNeedRemove = true;
                Count = 0d;
            }
        }

        protected override void TryStartAttack()
        {
            // Set on every attempt, whether or not the base call starts an attack.
            _attacked = true;
            base.TryStartAttack();
        }

        public override void OnRemove()
        {
            if (!_attacked || _fight.IsRewind)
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
