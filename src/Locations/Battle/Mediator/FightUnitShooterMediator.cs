/*
 * A unit mediator for ranged units that times the attack animation to the bullet's flight. Attack
 * works out when the damage visual starts and how long it lasts from the damage record's delay
 * steps and the configured bullet speed. Update then starts the attack animation once, when that
 * start time plus a configured offset has been reached.
 */
using UnityEngine;
using Injection;
using Constants;
using Records.Initialization;
using Pirates.Records;
using Locations;
using Locations.Battle;
using Locations.Logics;
using Locations.Managers;
using Locations.Components;
using Locations.Battle.Stats;
using Pirates;

namespace Locations.Battle.Mediator 
{
	public class FightUnitShooterMediator : FightUnitMediator
	{
		[Inject]
		private FightsDataRecordMap _fightsDataRecordMap;
		
		[Inject]
		private GameConfiguration _configuration;
		
		[Inject]
		private CoordinateConverter _converter;
		
		private float _startDamageTime;
		private float _totalDamageTime;
		private float _delayTime;
		private float _startAnimationTime;
		
		private TFightActor _targetActor;

		public FightUnitShooterMediator()
			: base()
		{
			
		}
		
		public override void Attack(TFightActor actor, int timeToGenerateDamage = 0, int timeToNextAttack = 0)
		{
			_targetActor = actor;
			
			var distance = PointF.Distance(this.LocationObject.PositionCenterF, actor.Mediator.LocationObject.PositionCenterF);
			
			if (distance < 0)
			{
				distance = -distance;
			}

			var damage = _fightsDataRecordMap.GetDamageById(_actor.DamageId);
		
			// Delay steps are 250 ms each, so 4 steps give 1 second. If the bullet needs less, the
			// gap becomes a delay: distance 3 at speed 6 takes 0.5, giving delay 0.5 and total
			// 0.5; if it needs more, there is no delay and total stays 1.
			var shootTime = damage.delaySteps * 250f / 1000f;
			var bulletSpeed = _configuration.ShooterBulletSpeed;
			var realShootTime = distance / bulletSpeed;
			var delayTime = 0f;
			
			if (realShootTime <= shootTime)
			{
				delayTime = shootTime - realShootTime;
			}
			
			_startDamageTime = TimeManager.time + timeToGenerateDamage / 1000f + delayTime;
			_totalDamageTime = shootTime - delayTime;
			_startAnimationTime = _startDamageTime + _configuration.ShooterStartAttackOffsetTime;
		}
		
		public override float StartDamageTime
		{
			get { return _startDamageTime; }
		}
		
		public override float TotalDamageTime
		{
			get { return _totalDamageTime; }
		}
		
		public override void Update(float time, float deltaTime)
		{
			if (!float.IsNaN(_startAnimationTime) && time >= _startAnimationTime)
			{
				var damageTime = time - _startAnimationTime;
				
				if (_targetActor != null)
				{
					_animation.Attack(_targetActor.Mediator.LocationObject, -1f, -1f, damageTime);
				}
				
				// NaN marks the animation as started so later updates skip it; damageTime tells
				// the animation how far past its start it already is.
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
}
