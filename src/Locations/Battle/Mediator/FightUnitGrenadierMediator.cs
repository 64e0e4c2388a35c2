/*
 * Grenadier unit mediator that plays the attack animation when a view exists. It works out when
 * its projectile damage should start and how long it lasts. The inputs are the distance to the
 * target, the configured bullet speed and the delay in the damage record.
 */
using Constants;
using Injection;
using Locations.Logics;
using Pirates;
using Records.Initialization;
using UnityEngine;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightUnitGrenadierMediator : FightUnitMediator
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

		public override void Attack(TFightActor actor, int timeToGenerateDamage = 0, int timeToNextAttack = 0)
		{
			if (_view)
			{
				_animation.Attack(actor.Mediator.LocationObject, -1, -1);
			}
			float distance = PointF.Distance(LocationObject.PositionCenterF, actor.Mediator.LocationObject.PositionCenterF);
			if (distance < 0f)
			{
				distance = 0f - distance;
			}
			DamageRecord damageById = _fightsDataRecordMap.GetDamageById(_actor.DamageId);
			float delay = (float)damageById.delaySteps * TFight.STEP_TIME / 1000f;
			float grenadierBulletSpeed = _configuration.GrenadierBulletSpeed;
			float flightTime = distance / grenadierBulletSpeed;
			float wait = 0f;
			// Take delay 2, distance 6 and speed 4: flight is 1.5 and wait is 0.5, so damage
			// starts 0.5 after the generate time and lasts 1.5. A flight longer than the delay
			// gets no wait and lasts the full delay.
			if (flightTime <= delay)
			{
				wait = delay - flightTime;
			}
			_startDamageTime = TimeManager.time + timeToGenerateDamage / 1000f + wait;
			_totalDamageTime = delay - wait;
		}

		public override float StartDamageTime
		{
			get
			{
				return _startDamageTime;
			}
		}

		public override float TotalDamageTime
		{
			get
			{
				return _totalDamageTime;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_fightsDataRecordMap = null;
			_configuration = null;
			_converter = null;
		}
	}
}
