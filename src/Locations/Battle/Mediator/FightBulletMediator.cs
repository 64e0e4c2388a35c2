/*
 * Abstract damage mediator that shows a bullet flying from GetFrom to GetTo. Start registers it
 * with the damage logic and tries to create the bullet object. MoveToTarget keeps creating it if
 * it is still missing, places it by interpolating with Ratio and sets its height from gravity.
 * Timing comes first from the attacker's mediator, through StartDamageTime and TotalDamageTime set
 * in the building mediators' Attack, and otherwise from the base class. Dispose undoes the
 * registration and removes the bullet.
 */
using Injection;
using Locations.Logics;
using Locations.Managers;
using UnityEngine;

namespace Locations.Battle.Mediator
{
    public abstract class FightBulletMediator : FightDamageMediator
    {
        [Inject]
        private LocationFightDamageLogic _damageLogic;
        [Inject]
        private LocationBulletManager _bulletManager;

        private LocationBullet _bullet;
        private Vector3 _from;

        public abstract Vector3 GetTo();
        public abstract Vector3 GetFrom();

        /// <summary>
        /// NaN marks that no value has been cached yet. Dispose resets both fields to NaN.
        /// </summary>
        private float _startDamageTime = float.NaN;
        private float _totalDamageTime = float.NaN;

        public override void Start(int startStep, int damageStep)
        {
            base.Start(startStep, damageStep);

            _damageLogic.Add(this);

            CreateBullet();
        }

        /// <summary>
        /// Caches the first non-NaN time from the attacker's mediator. Later changes on the
        /// attacker are ignored until Dispose.
        /// </summary>
        public override float StartTime
        {
            get
            {
                if(!float.IsNaN(_startDamageTime))
                {
                    return _startDamageTime;
                }
                if (Attacker != null)
                {
                    var time = Attacker.Mediator.StartDamageTime;
                    if (!float.IsNaN(time))
                    {
                        _startDamageTime = time;
                        return time;
                    }
                }
                return base.StartTime;
            }
        }

        /// <summary>
        /// Follows the same caching rule as StartTime, using TotalDamageTime.
        /// </summary>
        public override float TotalTime
        {
            get
            {
                if(!float.IsNaN(_totalDamageTime))
                {
                    return _totalDamageTime;
                }
                if (Attacker != null)
                {
                    var time = Attacker.Mediator.TotalDamageTime;
                    if (!float.IsNaN(time))
                    {
                        _totalDamageTime = time;
                        return time;
                    }
                }
                return base.TotalTime;
            }
        }

        /// <summary>
        /// Removes the bullet and unregisters from the damage logic before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            if (_bullet)
            {
                _bulletManager.Remove(_bullet);
                _bullet = null;
            }

            if (_damageLogic)
            {
                _damageLogic.Remove(this);
                _damageLogic = null;
            }

            _startDamageTime = float.NaN;
            _totalDamageTime = float.NaN;

            _bulletManager = null;

            base.Dispose();
        }

        /// <summary>
        /// No bullet is made when there are no steps, the life time is negative, a bullet already
        /// exists or the fight is rewinding. Because MoveToTarget calls this too, a bullet skipped
        /// at Start can still appear later.
        /// </summary>
        protected virtual void CreateBullet()
        {
            if (TotalSteps > 0 && LifeTime >= 0 && _bullet == null && !IsRewind)
            {
                _from = GetFrom();
                _bullet = _bulletManager.Add(DamageId, _from);
            }
        }

        /// <summary>
        /// _from is fixed when the bullet is created, while GetTo is read on every move.
        /// </summary>
        protected override void MoveToTarget(int step, float deltaTime)
        {
            CreateBullet();

            if (RemainingTime >= 0 && _bullet)
            {
                var to = GetTo();

                var height = GetGravity(_from, to, Gravity);
                var pos = Vector3.Lerp(_from, to, Ratio);

                // Replaces the interpolated height with the arc from GetYByGravity.
                pos.y = GetYByGravity(_from, to, height);
                _bullet.transform.position = pos;
            }
        }

        /// <summary>
        /// Vector3 is a struct, so zeroing y here changes only local copies. The result is gravity
        /// times the ground distance. For example, 0.5 × 4 gives 2.
        /// </summary>
        protected virtual float GetGravity(Vector3 from, Vector3 to, float gravity)
        {
            from.y = to.y = 0;
            var dist = Vector3.Distance(from, to);
            if (dist < 0)
            {
                dist = -dist;
            }
            var res = gravity * dist;
            return res;
        }

        /// <summary>
        /// Straight-line distance divided by TotalTime. For example, 6 units over 1.5 gives 4.
        /// </summary>
        public float Speed
        {
            get
            {
                var d = Vector3.Distance(GetFrom(), GetTo());
                if (d < 0)
                {
                    d = -d;
                }
                return d/TotalTime;
            }
        }
    }
}
