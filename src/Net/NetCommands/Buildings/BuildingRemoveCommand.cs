/*
 * Removes the given object from the current location, with BuildingFlag.Default, through
 * LocationBuildingManager. This happens only when the location is initialized and is the player's
 * own, meaning its id matches the player's user id.
 */
using Locations.Managers;
using Locations;
using Net.Summary;
using Locations.Components;
using Injection;

namespace Net.NetCommands.Buildings
{
	public class BuildingRemoveCommand : INetCommand, INetCommand<BuildingRemoveSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private PlayerProfile _playerProfile;

		public void Execute (BuildingRemoveSummary data)
		{
			var location = _locationModel.Current;
			if(location.Initialized && location.Id == _playerProfile.PlayerInfo.UserId)
			{
				location.Managers.Get<Locations.Managers.LocationBuildingManager>().Remove(data.objectId, BuildingFlag.Default);
			}
		}
	}
}
