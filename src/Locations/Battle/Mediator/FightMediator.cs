/*
 * Base for per-actor fight mediators, in which most members are no-ops or neutral defaults (zero
 * positions, NaN timings, empty attacks) for subclasses to override. Its one piece of shared logic
 * looks up the actor named by a target description in the injected actor tables. It then passes
 * that actor to the actor overload of Attack.
 */
using System;
using Injection;
using Records.Initialization;
using UnityEngine;

namespace Locations.Battle.Mediator
{
	public class FightMediator : IDisposable
	{
		[Inject]
		private TFightActors _fightActors;

		public bool Disposed { get; private set; }

		public bool Died { get; protected set; }

		public virtual bool Invisible { get; set; }

		public virtual void Die()
		{
			Died = true;
		}

		public virtual void UnDie()
		{
			Died = false;
		}

		/// <summary>
		/// Returns zero and ignores writes unless a subclass backs it with a view.
		/// </summary>
		public virtual Point Position
		{
			get
			{
				return Point.Zero;
			}
			set
			{
			}
		}

		public virtual PointF PositionF
		{
			get
			{
				return PointF.Zero;
			}
			set
			{
			}
		}

		public virtual LocationObject LocationObject { get; protected set; }

		/// <summary>
		/// NaN means no value, for mediators that do not time their own damage. Any comparison with
		/// NaN is false.
		/// </summary>
		public virtual float StartDamageTime
		{
			get
			{
				return float.NaN;
			}
		}

		public virtual float TotalDamageTime
		{
			get
			{
				return float.NaN;
			}
		}

		public virtual float BulletGravity
		{
			get
			{
				return float.NaN;
			}
		}

		public virtual void Dispose()
		{
			Disposed = true;
			_fightActors = null;
		}

		public virtual void Attack()
		{
		}

		public virtual void Attack(TTargetInfo targetInfo, int timeToGenerateDamage = 0, int timeToNextAttack = 0)
		{
			// A null target does nothing.
			if (targetInfo == null)
			{
				return;
			}
			TFightActor tFightActor = null;
			// Each target type reads its own table, keyed by TargetId. Any other type leaves the
			// actor null, and no attack is made.
			switch (targetInfo.TargetType)
			{
			case TActorType.atAttackUnit:
				tFightActor = _fightActors.AllAttackUnits[targetInfo.TargetId];
				break;
			case TActorType.atDefenseUnit:
				tFightActor = _fightActors.AllDefenseUnits[targetInfo.TargetId];
				break;
			case TActorType.atBuilding:
				tFightActor = _fightActors.AllBuildings[targetInfo.TargetId];
				break;
			case TActorType.atWall:
				tFightActor = _fightActors.Walls[targetInfo.TargetId];
				break;
			}
			if (tFightActor != null)
			{
				Attack(tFightActor, timeToGenerateDamage, timeToNextAttack);
			}
		}

		public virtual void Attack(TFightActor actor, int timeToGenerateDamage = 0, int timeToNextAttack = 0)
		{
		}

		public virtual void SetHealth(int current, int total, int count = 0, int maxCount = 0)
		{
		}

		public virtual void StopAttack()
		{
		}

		public virtual void SetTarget(TTargetInfo targetInfo, bool isFirstTarget)
		{
		}

		public virtual void Update(float time, float deltaTime)
		{
		}
	}
}
