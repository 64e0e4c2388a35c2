/*
 * Checks a server confirmation of a building placement against the local location and reloads the
 * whole location when the two disagree.
 */
using Locations;
using Net;
using Net.Summary;
using UnityEngine;
using Injection;

namespace Net.Buildings
{
	public class BuildingBuildCommand : INetCommand, INetCommand<BuildingBuildSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private PlayerProfile _playerProfile;

		[Inject]
		private ServerRequestManager _serverRequestManager;
		
		public void Execute (BuildingBuildSummary data)
		{
			var location = _locationModel.Current;
			// Acts only on an initialized location that is the player's own, or on any initialized
			// location when asynchronous requests are switched off.
			if(location.Initialized && (location.Id == _playerProfile.PlayerInfo.UserId || !Constants.Configuration.ASYNC_REQUESTS))
			{
				LocationBuilding building = location.Managers.Get<Locations.Managers.LocationBuildingManager>().Get(data.ObjectId);
				// A reload runs when the building with that object id exists but its type id, x or
				// y differs from the server's values; a building that is missing locally triggers
				// nothing.
				if((building != null) && (building.Id == data.ObjectId) 
				                      && ((building.BuildingId != data.BuildingId) 
				                      || (building.Position.x != data.Coords.x) 
				                      || (building.Position.y != data.Coords.y)))
				{
					_serverRequestManager.reloadLocation();
				}
			}
		}
    }
}
