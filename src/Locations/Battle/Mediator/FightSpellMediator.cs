/*
 * Mediator for a spell placed on the map. SetContent registers a spell view with the spell logic
 * at the actor's position divided by 8, tags the view with the actor, and plays a sound named from
 * the actor id. Position and range then go to that view while it exists, and Die removes the spell
 * from the spell logic.
 */
using System;
using Injection;
using Locations.Logics;
using Pirates;
using Pirates.Managers;
using UnityEngine;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightSpellMediator : FightMediator
	{
		[Inject]
		private LocationSpellLogic _spellLogic;

		[Inject]
		private AudioManager _audioManager;

		private LocationSpell _view;

		private float _range;

		public void SetContent(TFightActor actor, int objectId)
		{
			LocationObject = (_view = _spellLogic.Add(objectId, actor.ActorId, actor.ActorLevel, actor.PositionF / 8f));
			_view.AddComponent<FightObjectComponent>().Actor = actor;
			_audioManager.Play("sound_spell_used_" + actor.ActorId, AudioClipChannel.Sound);
		}

		public override Point Position
		{
			get
			{
				// Falls back to the base's zero value when there is no view or the view has been
				// destroyed.
				if (_view)
				{
					return _view.Position;
				}
				return base.Position;
			}
			set
			{
				if (_view)
				{
					_view.Position = value;
				}
				else
				{
					base.Position = value;
				}
			}
		}

		public override PointF PositionF
		{
			get
			{
				if (_view)
				{
					return _view.PositionF;
				}
				return base.PositionF;
			}
			set
			{
				if (_view)
				{
					_view.PositionF = value;
				}
				else
				{
					base.PositionF = value;
				}
			}
		}

		public float Range
		{
			get
			{
				return _range;
			}
			set
			{
				_range = value;
				if (_view)
				{
					_view.Range = value;
				}
			}
		}

		public override void Die()
		{
			base.Die();
			// Reads LocationObject.Id, so SetContent must have run before Die.
			_spellLogic.Remove(LocationObject.Id);
		}

		public override void Dispose()
		{
			base.Dispose();
			_spellLogic = null;
			_view = null;
		}
	}
}
