/*
 * Tracks one in-flight damage (its record, the fight steps it spans and the time it started) and
 * derives its timing from those three fields on every read. SetContent must run before anything
 * that reads the damage record, and Start fixes the step range and reads TimeManager.time.
 * AdvanceTime forwards to MoveToTarget, which subclasses override to move their visuals. Dispose
 * hands the instance back to the injected factory.
 */
using System;
using Constants;
using Injection;
using Locations.Logics;
using Pirates;
using Records.Initialization;
using UnityEngine;
using Object = UnityEngine.Object;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public abstract class FightDamageMediator : IDisposable
	{
		[Inject]
		private FightDamageMediatorFactory _damageMediatorFactory;

		[Inject]
		private GameConfiguration _configuration;

		[Inject]
		private CoordinateConverter _converter;

		[Inject]
		private LocationFightLogic _fightLogic;

		/// <summary>
		/// Set by SetContent and cleared by Dispose; DamageId, Gravity and subclasses read it
		/// without a null check.
		/// </summary>
		private TFightDamageBase _damage;

		private int _startStep;

		private int _damageStep;

		private float _startTime;

		public TFightDamageBase Damage
		{
			get
			{
				return _damage;
			}
		}

		public int DamageId
		{
			get
			{
				return _damage.DamageId;
			}
		}

		public float Gravity
		{
			get
			{
				// A positive debug value overrides the per-damage gravity for every mediator.
				if (_configuration.DebugBulletGravity > 0f)
				{
					return _configuration.DebugBulletGravity;
				}
				return _damage.DamageInfo.gravity;
			}
		}

		public int StartStep
		{
			get
			{
				return _startStep;
			}
		}

		public int DamageStep
		{
			get
			{
				return _damageStep;
			}
		}

		public int TotalSteps
		{
			get
			{
				return _damageStep - _startStep;
			}
		}

		public virtual TFightActor Attacker
		{
			get
			{
				return null;
			}
		}

		public virtual TFightActor Defender
		{
			get
			{
				return null;
			}
		}

		public virtual PointF Position { get; set; }

		public virtual bool Disposed { get; set; }

		public virtual float StartTime
		{
			get
			{
				return _startTime;
			}
		}

		public virtual float TotalTime
		{
			get
			{
				// Step count times TFight.STEP_TIME, divided by 1000: with STEP_TIME 50 and 40
				// steps this gives 2. It is compared with LifeTime, so both are in TimeManager's
				// units.
				return TFight.STEP_TIME * TotalSteps / 1000f;
			}
		}

		public virtual float FinishTime
		{
			get
			{
				return StartTime + TotalTime;
			}
		}

		public virtual float LifeTime
		{
			get
			{
				return TimeManager.time - StartTime;
			}
		}

		public virtual float RemainingTime
		{
			get
			{
				return Mathf.Max(0f, TotalTime - LifeTime);
			}
		}

		public virtual float Ratio
		{
			get
			{
				// LifeTime 1 of a TotalTime of 2 gives 0.5, and anything past the end stays at 1,
				// so callers can lerp with it directly.
				return Mathf.Clamp(LifeTime / TotalTime, 0f, 1f);
			}
		}

		public virtual bool IsRewind
		{
			get
			{
				// After Dispose clears the fight logic this reports rewinding, so late calls skip
				// effects.
				return _fightLogic == null || _fightLogic.IsRewind;
			}
		}

		public virtual void SetContent(TFightDamageBase damage)
		{
			// Clears the flag that Dispose sets, so the Dispose guard applies again to the new
			// content.
			Disposed = false;
			_damage = damage;
		}

		public virtual void Start(int startStep, int damageStep)
		{
			_startStep = startStep;
			_damageStep = damageStep;
			_startTime = TimeManager.time;
		}

		public virtual void Dispose()
		{
			if (!Disposed)
			{
				Disposed = true;
				_configuration = null;
				_converter = null;
				_damage = null;
				_fightLogic = null;
				_damageMediatorFactory.Dispose(this);
				_damageMediatorFactory = null;
			}
		}

		public virtual void AdvanceTime(int step, float deltaTime)
		{
			MoveToTarget(step, deltaTime);
		}

		protected virtual void MoveToTarget(int step, float deltaTime)
		{
		}

		protected Vector3 GetPositionFromActor(TFightActor actor)
		{
			LocationObject locationObject = actor.Mediator.LocationObject;
			// Unity's object truth test treats a missing or destroyed view or spawn point as
			// false, and the code then falls back to the actor's logical center.
			if (locationObject.LocationObjecView && locationObject.LocationObjecView.SpawnPoint)
			{
				return locationObject.LocationObjecView.SpawnPoint.position;
			}
			return _converter.LogicToGameWorldPoint(locationObject.PositionCenterF);
		}

		protected Vector3 GetPosition2FromActor(TFightActor actor)
		{
			LocationObject locationObject = actor.Mediator.LocationObject;
			if (locationObject.LocationObjecView && locationObject.LocationObjecView.SpawnPoint2)
			{
				return locationObject.LocationObjecView.SpawnPoint2.position;
			}
			return _converter.LogicToGameWorldPoint(locationObject.PositionCenterF);
		}

		protected float GetYByGravity(Vector3 from, Vector3 to, float gravity)
		{
			// Negated so that a positive gravity pulls downward.
			gravity = 0f - gravity;
			float totalTime = TotalTime;
			float lifeTime = LifeTime;
			// The start speed is solved so that the arc reaches to.y exactly at totalTime. With
			// from.y 0, to.y 0, gravity 10 and totalTime 2, the speed is 10 and the height at
			// lifeTime 1 is 5. Zero TotalSteps makes this division non-finite.
			float startSpeed = (to.y - from.y - gravity * (totalTime * totalTime) / 2f) / totalTime;
			return from.y + startSpeed * lifeTime + gravity * (lifeTime * lifeTime) / 2f;
		}

		public virtual void OnRemove()
		{
		}
	}
}
