/*
 * Building mediator for traps whose reactions depend on the actor id. Becoming visible plays an
 * attack sound only for id 26. Die triggers the building's effect component for id 27. For every
 * id except 26, Die also removes the building and plays the attack sound.
 */
using Injection;
using Locations.Managers;
using Pirates;
using Pirates.Managers;
using UnityEngine;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightTrapMediator : FightBuildingMediator
	{
		[Inject]
		private LocationBuildingManager _locationBuildingManager;

		[Inject]
		private AudioManager _audioManager;

		public override bool Invisible
		{
			get
			{
				return base.Invisible;
			}
			set
			{
				base.Invisible = value;
				// Only the change to visible plays a sound; hiding is silent.
				if (!value && _view && _actor.ActorId == 26)
				{
					_audioManager.Play("sound_building_attack_" + _actor.ActorId, AudioClipChannel.Sound);
				}
			}
		}

		public override void Die()
		{
			if (_actor.ActorId == 27)
			{
				LocationBuilding locationBuilding = _actor.Mediator.LocationObject as LocationBuilding;
				if (locationBuilding && locationBuilding.EffectComponent)
				{
					locationBuilding.EffectComponent.Attack();
				}
			}
			if (_actor.ActorId != 26)
			{
				_locationBuildingManager.Remove(LocationObject.Id);
				_audioManager.Play("sound_building_attack_" + _actor.ActorId, AudioClipChannel.Sound);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_locationBuildingManager = null;
		}
	}
}
