/*
 * Routes obstacle finish and cancel requests by object id: finishing goes only to the downgrade
 * logic, while cancelling reaches the obstacle logic first and then the downgrade logic.
 */
using Locations.Components;
using Locations.Logics;

namespace Locations.Logics 
{
	internal class ObstacleControl : IBuildingControl 
	{
		[Injection.Inject]
		private LocationObstacleLogic _obstacleLogic;
		[Injection.Inject]
		private LocationDowngradeLogic _downgradeLogic;
		
		public void Finish(int objectId) 
		{
            _downgradeLogic.Finish(objectId);
		}
		
		public void Cancel(int objectId)
		{
			_obstacleLogic.Cancel(objectId); // отправляем информацию о сносе на сервер
		    _downgradeLogic.Cancel(objectId); // удаляем сам объект
		}
	}

}
