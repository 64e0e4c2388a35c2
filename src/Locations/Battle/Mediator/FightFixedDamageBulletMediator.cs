/*
 * Bullet mediator aimed at a fixed map point rather than an actor. The shot leaves the attacker's
 * spawn point and ends at the stored point converted to world space. There OnRemove shows the
 * damage's explosion effect, unless the fight is rewinding.
 */
using Constants;
using Injection;
using Locations.Logics;
using Pirates;
using UnityEngine;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public abstract class FightFixedDamageBulletMediator : FightBulletMediator
	{
		[Inject]
		private CoordinateConverter _converter;

		[Inject]
		private LocationEffectLogic _effectLogic;

		[Inject]
		private LocationFightLogic _fightLogic;

		private PointF _target;

		private TFightActor _attacker;

		public virtual FightDamageMediator SetTarget(TFightActor attackerActor, Point target)
		{
			_attacker = attackerActor;
			// The incoming point is divided by 8 before it is stored, and GetTo passes the result
			// to the converter as a logic point.
			_target = (PointF)target / 8f;
			return this;
		}

		public override TFightActor Attacker
		{
			get
			{
				return _attacker;
			}
		}

		public virtual PointF Target
		{
			get
			{
				return _target;
			}
		}

		public override Vector3 GetFrom()
		{
			return GetPositionFromActor(_attacker);
		}

		public override Vector3 GetTo()
		{
			return _converter.LogicToGameWorldPoint(_target);
		}

		public override void OnRemove()
		{
			// Skipped during rewind, so stepping back does not replay explosions.
			if (_target != null && !_fightLogic.IsRewind)
			{
				string explosionPrefab = base.Damage.DamageInfo.explosionPrefab;
				_effectLogic.ShowEffect(explosionPrefab, GetTo());
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_converter = null;
			_effectLogic = null;
			_fightLogic = null;
			_target = null;
			_attacker = null;
		}
	}
}
