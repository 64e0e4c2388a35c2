/*
 * Creates unit mediators of type T: each is registered with the battle mediator logic, injected
 * from the fight context and then given its object id and actor, which builds its view. Dispose
 * clears references and removes all units through the unit manager.
 */
using System;
using Injection;
using Locations.Managers;
using UnityEngine;

namespace Locations.Battle.Mediator
{
	public class FightUnitMediatorFactory : IDisposable
	{
		[Inject] 
		private FightContext _fightContext;
		
		[Inject]
		private LocationUnitManager _unitManager;
		
		[Inject]
		private LocationBattleMediatorLogic _mediatorLogic;
		
		public FightUnitMediatorFactory()
		{
			
		}
		
		public virtual void Dispose()
		{
			_fightContext = null;
			_mediatorLogic = null;
			
			if (_unitManager != null)
			{
				_unitManager.RemoveAll(true);
				_unitManager = null;
			}
		}
		
		public T Instantiate<T>(TFightUnitBase actor, int objectId) where T : FightUnitMediator, new()
		{
			var result = new T();
			_mediatorLogic.Add(result);
			_fightContext.Inject(result);
			result.SetContent(objectId, actor);
			
			return result;
		}
	}
}
