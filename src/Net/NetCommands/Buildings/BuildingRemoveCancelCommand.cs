/*
 * Cancels an obstacle removal in progress through LocationObstacleLogic when the current location
 * is initialized and its id equals the player's user id; messages for other locations are ignored.
 */
using Locations;
using Net.Summary;
using Injection;

namespace Net.NetCommands.Buildings
{
	public class BuildingRemoveCancelCommand : INetCommand, INetCommand<BuildingRemoveCancelSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private PlayerProfile _playerProfile;

		public void Execute (BuildingRemoveCancelSummary data)
		{
			var location = _locationModel.Current;
			if(location.Initialized && location.Id == _playerProfile.PlayerInfo.UserId)
			{
				location.Logics.Get<Locations.Logics.LocationObstacleLogic>().Cancel(data.objectId);
			}
		}
	}
}
