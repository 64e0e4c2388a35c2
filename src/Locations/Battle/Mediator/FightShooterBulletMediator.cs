/*
 * Shooter shot that draws two bullets for one damage. The second bullet starts
 * ShooterSecondBulletOffsetTime after the first and leaves from the attacker's second spawn point.
 * Each frame MoveToTarget creates any bullet whose start time has come and lerps each bullet from
 * its stored start toward the current target point. When a bullet's ratio reaches 1, it is removed
 * with an explosion. RemainingTime reports whichever bullet ends later.
 */
using Constants;
using Injection;
using Locations.Logics;
using Locations.Managers;
using Pirates;
using UnityEngine;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightShooterBulletMediator : FightSingleDamageBulletShotMediator
	{
		[Inject]
		private LocationFightDamageLogic _damageLogic;

		[Inject]
		private LocationBulletManager _bulletManager;

		[Inject]
		private GameConfiguration _configuration;

		[Inject]
		private LocationFightLogic _fightLogic;

		[Inject]
		private LocationEffectLogic _effectLogic;

		[Inject]
		private CoordinateConverter _converter;

		private LocationBullet _bullet;

		private LocationBullet _bullet2;

		private bool _bulletCreated;

		private bool _bullet2Created;

		private Vector3 _from;

		private Vector3 _from2;

		protected override void CreateBullet()
		{
			if (_fightLogic.IsRewind)
			{
				return;
			}
			// The created flags limit each bullet to one spawn per content, even after it has been
			// removed and its field nulled. Dispose clears the flags.
			if (TotalSteps > 0 && LifeTime >= 0f && _bullet == null && !_bulletCreated)
			{
				_from = GetFrom();
				_bullet = _bulletManager.Add(DamageId, _from);
				_bulletCreated = true;
			}
			if (TotalSteps > 0 && LifeTime - _configuration.ShooterSecondBulletOffsetTime >= 0f && _bullet2 == null && !_bullet2Created)
			{
				_from2 = GetFrom2();
				_bullet2 = _bulletManager.Add(DamageId, _from2);
				_bullet2Created = true;
			}
		}

		public override float RemainingTime
		{
			get
			{
				return Mathf.Max(base.RemainingTime, RemainingTime2);
			}
		}

		protected override void MoveToTarget(int step, float deltaTime)
		{
			CreateBullet();
			if (base.RemainingTime >= 0f && _bullet)
			{
				float ratio = Ratio;
				Vector3 to = GetTo();
				// The start point is fixed at spawn, but GetTo is read every frame, so the bullet
				// follows a moving target.
				Vector3 position = Vector3.Lerp(_from, to, ratio);
				_bullet.position = position;
				if (ratio == 1f)
				{
					RemoveBullet1();
				}
			}
			else
			{
				RemoveBullet1();
			}
			if (RemainingTime2 >= 0f && _bullet2)
			{
				float ratio2 = Ratio2;
				Vector3 to2 = GetTo();
				Vector3 position2 = Vector3.Lerp(_from2, to2, ratio2);
				_bullet2.position = position2;
				if (ratio2 == 1f)
				{
					RemoveBullet2();
				}
			}
			else
			{
				RemoveBullet2();
			}
		}

		public virtual float RemainingTime2
		{
			get
			{
				// The same as the base RemainingTime, with LifeTime shifted back by the offset.
				return Mathf.Max(0f, TotalTime - (LifeTime - _configuration.ShooterSecondBulletOffsetTime));
			}
		}

		public virtual float Ratio2
		{
			get
			{
				// With TotalTime 1, offset 0.2 and LifeTime 0.7, this gives 0.5.
				return Mathf.Clamp((LifeTime - _configuration.ShooterSecondBulletOffsetTime) / TotalTime, 0f, 1f);
			}
		}

		public override void Dispose()
		{
			// Bullets still in flight are removed without an explosion effect.
			if (_bullet)
			{
				_bulletManager.Remove(_bullet);
				_bullet = null;
			}
			if (_bullet2)
			{
				_bulletManager.Remove(_bullet2);
				_bullet2 = null;
			}
			_bulletCreated = false;
			_bullet2Created = false;
			base.Dispose();
			_damageLogic = null;
			_bulletManager = null;
			_configuration = null;
			_fightLogic = null;
			_effectLogic = null;
			_converter = null;
		}

		/// <summary>
		/// Left empty because each bullet shows its own effect when it is removed.
		/// </summary>
		public override void OnRemove()
		{
		}

		private void RemoveBullet1()
		{
			if (_bullet)
			{
				ShowBlowEffect();
				_bulletManager.Remove(_bullet);
				_bullet = null;
			}
		}

		private void RemoveBullet2()
		{
			if (_bullet2)
			{
				ShowBlowEffect();
				_bulletManager.Remove(_bullet2);
				_bullet2 = null;
			}
		}

		private void ShowBlowEffect()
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
