/*
 * Connects a building fight actor to the building shown on the location. SetContent adds a view
 * through LocationBuildingManager and attaches a FightBuildingComponent carrying the actor and its
 * info. After that, Attack, Die, SetHealth and Invisible drive that view's animation, health bar
 * and sound. The shooter and cannon subclasses also work out when damage starts and how long it
 * lasts, from the damage record's delaySteps and the bullet speed. They publish these as
 * StartDamageTime and TotalDamageTime and play the attack animation later, from Update. The wall
 * subclass takes the building off the geodata when it dies.
 */
using Injection;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;
using Pirates;
using Records.Initialization;
using UnityEngine;

namespace Locations.Battle.Mediator
{
    public class FightBuildingMediator : FightMediator
    {
        /// <summary>
        /// Fields marked Inject are filled by the injection container, and SetContent and Dispose
        /// rely on them.
        /// </summary>
        [Inject]
        private LocationBuildingManager _locationBuildingManager;
        [Inject]
        protected Pirates.Managers.AudioManager _audioManager;

        /// <summary>
        /// Holds the same object as LocationObject once SetContent has run.
        /// </summary>
        protected LocationBuilding _view;

        protected TFightActor _actor;
        protected BuildingAnimationComponent _animation;

        [Inject]
        private LocationBattleLogic _battleLogic;
        [Inject]
        private TFight _fight;

        public FightBuildingMediator()
        {
        }

        /// <summary>
        /// Must run before the other members that touch _view or _animation, since they start out
        /// unset.
        /// </summary>
        internal virtual void SetContent(int objectId, TFightActor actor, FightBuildingInfo info)
        {
            _actor = actor;
            // Creates the view at the actor's position and level and stores it both in the base
            // LocationObject and in _view.
            LocationObject = _view = _locationBuildingManager.Add(objectId, actor.ActorId, actor.ActorLevel, actor.Position);
            _animation = _view.BuildingAnimationComponent;
            var fightComponent = _view.AddComponent<FightBuildingComponent>();
            fightComponent.Actor = actor;
            fightComponent.BuildingInfo = info;
        }

        public LocationBuilding LocationBuilding
        {
            get { return LocationObject as LocationBuilding; }
        }

        /// <summary>
        /// Uses the view's position while a live view exists, and the base value otherwise.
        /// </summary>
        public override Point Position
        {
            get { return _view ? _view.Position : base.Position; }
        }

        public override PointF PositionF
        {
            get { return _view ? _view.PositionF : base.PositionF; }
        }

        /// <summary>
        /// Calls base.Die first, then plays the destroy animation. The animation receives whether
        /// the fight is not rewinding.
        /// </summary>
        public override void Die()
        {
            base.Die();
            _animation.Die(!_fight.IsRewind);
            _audioManager.Play("sound_building_destroy");
        }

        public override void Dispose()
        {
            // The Disposed check turns repeat calls into no-ops.
            if (!Disposed)
            {
                // Removes the view through the manager by its id before base.Dispose runs, while
                // both references are still set.
                if (_view && _locationBuildingManager)
                {
                    _locationBuildingManager.Remove(_view.Id);
                    _view = null;
                }

                base.Dispose();

                _locationBuildingManager = null;

                _view = null;

                _actor = null;
                _animation = null;

                _battleLogic = null;
                _fight = null;
            }
        }

        /// <summary>
        /// Converts the millisecond timings to seconds for the animation. For example, 500 becomes
        /// 0.5.
        /// </summary>
        public override void Attack(TFightActor actor, int timeToGenerateDamage = 0, int timeToNextAttack = 0)
        {
            if (_view)
            {
                _audioManager.Play("sound_building_attack_" + _view.BuildingId);
                _animation.Attack(actor.Mediator.LocationObject, timeToGenerateDamage / 1000f, timeToNextAttack / 1000f, 0);
            }
        }

        /// <summary>
        /// Ignores count and maxCount and only updates a view that has a health bar.
        /// </summary>
        public override void SetHealth(int current, int total, int count = 0, int maxCount = 0)
        {
            if (_view && _view.Health != null)
            {
                _view.Health.Set(new Health() {Current = current, Total = total});
            }
        }

        public override bool Invisible
        {
            get { return base.Invisible; }
            set
            {
                // Forwards to the view only when the value really changes.
                if (base.Invisible != value)
                {
                    base.Invisible = value;
                    if (_view)
                    {
                        _view.Invisible = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Building mediator that times a shot. Attack works out when damage should start and how long
    /// it lasts, and schedules the attack animation. Update plays that animation once.
    /// </summary>
    public class FightBuildingShooterMediator : FightBuildingMediator
    {
        [Inject]
        private FightsDataRecordMap _fightsDataRecordMap;

        [Inject]
        private Constants.GameConfiguration _configuration;

        [Inject]
        private CoordinateConverter _converter;

        /// <summary>
        /// StartDamageTime and TotalDamageTime are read by FightBulletMediator through
        /// Attacker.Mediator.
        /// </summary>
        private float _startDamageTime;
        private float _totalDamageTime;
        private float _delayTime;
        private float _startAnimationTime;
        private TFightActor _targetActor;

        public FightBuildingShooterMediator()
        {
        }

        /// <summary>
        /// Takes the distance between the two objects' centres. Flight time is that distance
        /// divided by ShooterBulletSpeed.
        /// </summary>
        public override void Attack(TFightActor actor, int timeToGenerateDamage = 0,
                                    int timeToNextAttack = 0)
        {
            _targetActor = actor;

            var distance = PointF.Distance(LocationObject.PositionCenterF, actor.Mediator.LocationObject.PositionCenterF);
            if (distance < 0)
            {
                distance = -distance;
            }

            var damage = _fightsDataRecordMap.GetDamageById(_actor.DamageId);
            // Turns the damage's delaySteps into seconds using the step length in milliseconds.
            var maxDelayTime = damage.delaySteps * TFight.STEP_TIME / 1000f; //  стартовое время

            var speed = _configuration.ShooterBulletSpeed;

            var timeBulletMove = distance / speed;

            var correctionTime = 0f;
            
            // A bullet faster than the maximum delay is held back by the difference, so start plus
            // duration always equals now + timeToGenerateDamage + maxDelayTime. For example,
            // maxDelay 1.0 and flight 0.4 give correction 0.6 and a duration of 0.4. A flight of
            // 1.5 gives correction 0 and a duration of 1.0.
            if (timeBulletMove <= maxDelayTime)
            {
                correctionTime = maxDelayTime - timeBulletMove;
            }

            _startDamageTime = TimeManager.time + timeToGenerateDamage / 1000f + correctionTime;
            _totalDamageTime = maxDelayTime - correctionTime;

            // Starts the animation a configured offset after damage timing begins.
            _startAnimationTime = _startDamageTime + _configuration.ShooterStartAttackOffsetTime;
        }

        public override float StartDamageTime
        {
            get { return _startDamageTime; }
        }

        public override float TotalDamageTime
        {
            get
            {
                return _totalDamageTime;
            }
        }

        /// <summary>
        /// Plays the scheduled animation once, then sets NaN to mark that nothing is pending. The
        /// field starts at 0, so an Update before any Attack only clears it, because _targetActor
        /// is still null.
        /// </summary>
        public override void Update(float time, float deltaTime)
        {
            if (!float.IsNaN(_startAnimationTime) && time >= _startAnimationTime)
            {
                // Passes how far past the scheduled time this frame is, so the animation can start
                // partway through.
                var startOffsetTime = time - _startAnimationTime;
                if (_targetActor != null)
                {
                    _audioManager.Play("sound_building_attack_" + _view.BuildingId);
                    _animation.Attack(_targetActor.Mediator.LocationObject, -1, -1, startOffsetTime);
                }
                _startAnimationTime = float.NaN;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _fightsDataRecordMap = null;
            _configuration = null;
            _converter = null;
            _targetActor = null;
        }
    }

    /// <summary>
    /// Building mediator for a cannon. Attack computes the same damage timing as the shooter. It
    /// then counts down a delay, turning the cannon toward the target while it waits, and plays the
    /// attack animation when the delay runs out.
    /// </summary>
    public class FightCanonMediator : FightBuildingMediator
    {
        [Inject]
        private FightsDataRecordMap _fightsDataRecordMap;

        [Inject]
        private Constants.GameConfiguration _configuration;

        [Inject]
        private CoordinateConverter _converter;

        /// <summary>
        /// This field hides the inherited _audioManager. Update in this class uses this one.
        /// </summary>
        [Inject]
        private Pirates.Managers.AudioManager _audioManager;

        private float _startDamageTime;
        private float _totalDamageTime;
        private float _totalDelayTime;
        private float _delayTime;
        private TFightActor _targetActor;
        private float _animationTime;

        public FightCanonMediator()
        {
        }

        /// <summary>
        /// Measures distance to the target mediator's PositionF rather than to its object's centre.
        /// </summary>
        public override void Attack(TFightActor actor, int timeToGenerateDamage = 0,
                                    int timeToNextAttack = 0)
        {
            _targetActor = actor;

            var distance = PointF.Distance(LocationObject.PositionCenterF, actor.Mediator.PositionF);
            if (distance < 0)
            {
                distance = -distance;
            }

            var damage = _fightsDataRecordMap.GetDamageById(_actor.DamageId);
            var maxDelayTime = damage.delaySteps * TFight.STEP_TIME / 1000f; //  стартовое время

            var speed = _configuration.CanonBulletSpeed;

            var timeBulletMove = distance / speed;

            var correctionTime = 0f;

            if (timeBulletMove <= maxDelayTime)
            {
                correctionTime = maxDelayTime - timeBulletMove;
            }

            _startDamageTime = TimeManager.time + timeToGenerateDamage / 1000f + correctionTime;
            _totalDamageTime = maxDelayTime - correctionTime;

            // The countdown before the animation is timeToGenerateDamage in seconds plus the
            // correction. _totalDelayTime keeps the starting value so the turning progress can be
            // worked out.
            _totalDelayTime = _delayTime = timeToGenerateDamage / 1000f + correctionTime;

            // The animation gets the time left until the next attack, after the delay. For
            // example, generate 300 ms, next 1000 ms and correction 0.2 give a delay of 0.5 and an
            // animation time of 0.2.
            _animationTime = (timeToNextAttack - timeToGenerateDamage) / 1000f - _delayTime;
            // Runs Update at once with zero elapsed time. With a zero delay the animation fires
            // right away. Otherwise the cannon starts turning from ratio 0.
            Update(0, 0);
        }

        public override float StartDamageTime
        {
            get { return _startDamageTime; }
        }

        public override float TotalDamageTime
        {
            get
            {
                return _totalDamageTime;
            }
        }

        /// <summary>
        /// NaN in _delayTime means no shot is pending. The field starts at 0, so an Update before
        /// any Attack clears it without playing anything, because the target is null.
        /// </summary>
        public override void Update(float time, float deltaTime)
        {
            if (!float.IsNaN(_delayTime))
            {
                _delayTime -= deltaTime;
                if (_delayTime <= 0)
                {
                    if (_targetActor != null && !_targetActor.NeedRemove)
                    {
                        _audioManager.Play("sound_building_attack_" + _view.BuildingId);
                        // The overshoot below zero becomes the start offset, so a late frame
                        // starts the animation partway through.
                        _animation.Attack(_targetActor.Mediator.LocationObject, _animationTime, -1, Mathf.Abs(_delayTime));
                    }
                    _delayTime = float.NaN;
                }
                else
                {
                    if (_view.LocationObjecView)
                    {
                        var pointInWorldSpace = _converter.LogicToGameWorldPoint(_targetActor.Mediator.LocationObject.PositionCenterF);
                        // The turning fraction is elapsed delay over total delay. For example, a
                        // total of 0.5 with 0.2 left gives 0.6.
                        _view.LocationObjecView.LookAxisTo(pointInWorldSpace, (_totalDelayTime - _delayTime)/_totalDelayTime);
                    }
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _fightsDataRecordMap = null;
            _configuration = null;
            _converter = null;
            _targetActor = null;
        }
    }

    /// <summary>
    /// Wall building mediator. When it dies, it also takes the building off the geodata and asks
    /// the wall manager to update.
    /// </summary>
    public class FightWallMediator : FightBuildingMediator
    {
        [Inject]
        private LocationWallManager _wallManager;
        [Inject]
        private LocationBuildingManager _buildingManager;
        [Inject]
        private LocationGeodataManager _geodataManager;

        public FightWallMediator()
        {
        }

        public override void Die()
        {
            base.Die();

            // Unmapping runs before UpdateWall, so the wall update happens after this building is
            // off the geodata.
            _geodataManager.Unmap(LocationBuilding);
            _wallManager.UpdateWall();
        }

        public override void Dispose()
        {
            base.Dispose();

            _wallManager = null;
            _buildingManager = null;
            _geodataManager = null;
        }
    }
}
