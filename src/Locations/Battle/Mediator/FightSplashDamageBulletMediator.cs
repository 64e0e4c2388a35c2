/*
 * Single-target bullet whose explosion is placed on the defender's own transform instead of at
 * GetTo. The effect sits at the transform's origin, or half the model's bounds height above it
 * when a rendered model exists. The transform is also passed to ShowEffect, and nothing is shown
 * during rewind.
 */
using Injection;
using Locations.Logics;
using Pirates;
using UnityEngine;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightSplashDamageBulletMediator : FightSingleDamageBulletMediator
	{
		[Inject]
		private LocationEffectLogic _effectLogic;

		[Inject]
		private LocationFightLogic _fightLogic;

		public override void OnRemove()
		{
			TFightActor defender = Defender;
			if (defender != null && !_fightLogic.IsRewind)
			{
				LocationObject locationObject = defender.Mediator.LocationObject;
				if (locationObject != null)
				{
					string explosionPrefab = base.Damage.DamageInfo.explosionPrefab;
					// Starts from the defender's transform position rather than its converted
					// logic center.
					Vector3 position = locationObject.transform.position;
					LocationObjectView locationObjecView = locationObject.LocationObjecView;
					if (locationObjecView != null && locationObjecView.ModelRenderer != null)
					{
						float y = locationObjecView.ModelRenderer.bounds.size.y;
						position.y = locationObject.transform.position.y + y / 2f;
					}
					_effectLogic.ShowEffect(explosionPrefab, position, locationObject.transform);
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_effectLogic = null;
			_fightLogic = null;
		}
	}
}
