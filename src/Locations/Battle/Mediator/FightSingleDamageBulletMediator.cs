/*
 * Bullet mediator aimed at a target actor. The shot leaves the attacker's spawn point, and GetTo
 * computes a world-space impact point on the defender, where OnRemove shows the explosion unless
 * the fight is rewinding. GetFrom2 gives the attacker's second spawn point for subclasses that
 * fire two bullets.
 */
using Constants;
using Injection;
using Locations.Logics;
using Pirates;
using UnityEngine;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightSingleDamageBulletMediator : FightBulletMediator
	{
		[Inject]
		private CoordinateConverter _converter;

		[Inject]
		private GameConfiguration _configuration;

		[Inject]
		private LocationEffectLogic _effectLogic;

		[Inject]
		private LocationFightLogic _fightLogic;

		private TFightActor _target;

		private TFightActor _attacker;

		public virtual FightDamageMediator SetTarget(TFightActor attackerActor, TFightActor target)
		{
			_attacker = attackerActor;
			_target = target;
			return this;
		}

		public override void Dispose()
		{
			base.Dispose();
			_target = null;
			_attacker = null;
			_converter = null;
			_configuration = null;
			_effectLogic = null;
			_fightLogic = null;
		}

		public override TFightActor Attacker
		{
			get
			{
				return _attacker;
			}
		}

		public override TFightActor Defender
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

		public virtual Vector3 GetFrom2()
		{
			return GetPosition2FromActor(_attacker);
		}

		public override Vector3 GetTo()
		{
			LocationObject locationObject = _target.Mediator.LocationObject;
			Vector3 from = GetFrom();
			Vector3 result = _converter.LogicToGameWorldPoint(locationObject.PositionCenterF);
			// The impact point starts level with the spawn height.
			result.y = from.y;
			LocationObjectView locationObjecView = locationObject.LocationObjecView;
			// With a rendered model, the impact height is half the model's bounds height above the
			// view's transform.
			if (locationObjecView != null && locationObjecView.ModelRenderer != null)
			{
				float y = locationObject.LocationObjecView.ModelRenderer.bounds.size.y;
				result.y = locationObjecView.transform.position.y + y / 2f;
			}
			else
			{
				// Without a model, the height depends on distance. Below the minimum distance it
				// is unchanged, past the maximum it is multiplied by the coefficient, and in
				// between it is blended linearly.
				float distance = Vector3.Distance(from, result);
				if (distance >= _configuration.BulletYToByMinDistance)
				{
					if (distance >= _configuration.BulletYToByMaxDistance)
					{
						result.y *= _configuration.BulletYToDistanceCoef;
					}
					else
					{
						// With min 5, max 15, coefficient 0.5, height 2 and distance 10: blend is
						// 0.5, lowest is 1 and drop is 1, so the height becomes 1.5.
						float blendRange = _configuration.BulletYToByMaxDistance - _configuration.BulletYToByMinDistance;
						float pastMin = distance - _configuration.BulletYToByMinDistance;
						float blend = pastMin / blendRange;
						float lowestY = result.y * _configuration.BulletYToDistanceCoef;
						float maxDrop = result.y - lowestY;
						result.y -= maxDrop * blend;
					}
				}
			}
			return result;
		}

		public override void OnRemove()
		{
			TFightActor defender = Defender;
			if (defender != null && !_fightLogic.IsRewind)
			{
				LocationObject locationObject = defender.Mediator.LocationObject;
				if (locationObject != null)
				{
					string explosionPrefab = base.Damage.DamageInfo.explosionPrefab;
					_effectLogic.ShowEffect(explosionPrefab, GetTo());
				}
			}
		}
	}
}
