/*
 * Creates building mediators for a fight: each new one is registered with the battle mediator
 * logic, injected from the fight context and then given its object id, actor and info. Dispose
 * drops the references and removes all buildings through the building manager.
 */
using System;
using Injection;
using Locations.Managers;
using Pirates;
using UnityEngine;

namespace Locations.Battle.Mediator
{
	public class FightBuildingMediatorFactory : IDisposable
	{
		[Inject] 
		private FightContext _fightContext;
		
		[Inject]
		private LocationBuildingManager _buildingManager;
		
		[Inject]
		private LocationBattleMediatorLogic _mediatorLogic;
		
		public FightBuildingMediator Instantiate<T>(TFightActor actor, int objectId, FightBuildingInfo info)
			where T : FightBuildingMediator, new()
		{
			var result = new T();
			
			_mediatorLogic.Add(result);
			_fightContext.Inject(result);
			result.SetContent(objectId, actor, info);
			
			return result;
		}
		
		public virtual void Dispose()
		{
			_fightContext = null;
			_mediatorLogic = null;
			
			if (_buildingManager != null)
			{
				_buildingManager.RemoveAll();
				_buildingManager = null;
			}
		}
	}
}
