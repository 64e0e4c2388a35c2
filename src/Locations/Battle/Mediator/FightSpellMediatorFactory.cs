/*
 * Creates spell mediators: each new T is registered with the battle mediator logic, injected from
 * the fight context, then given its actor and object id. Dispose only drops the injected
 * references.
 */
using System;
using Injection;
using Locations.Managers;
using UnityEngine;

namespace Locations.Battle.Mediator
{
	public class FightSpellMediatorFactory : IDisposable
	{
		[Inject] 
		private FightContext _fightContext;
		
		[Inject]
		private LocationSpellLogic _spellLogic;
		
		[Inject]
		private LocationBattleMediatorLogic _mediatorLogic;
		
		public T Instantiate<T>(TFightActor actor, int objectId) where T : FightSpellMediator, new()
		{
			var result = new T();
			
			_mediatorLogic.Add(result);
			_fightContext.Inject(result);
			result.SetContent(actor, objectId);
			
			return result;
		}
		
		public void Dispose()
		{
			_fightContext = null;
			_spellLogic = null;
			_mediatorLogic = null;
		}
	}
}
