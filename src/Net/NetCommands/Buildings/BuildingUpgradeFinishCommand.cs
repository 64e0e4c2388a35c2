/*
 * Completes an upgrade on the given object through LocationUpgradeLogic once the location is
 * initialized. It acts on the player's own location, or on any location when asynchronous requests
 * are off in the configuration.
 */
using Locations;
using Net.Summary;
using Injection;
using Locations.Logics;

namespace Net.NetCommands.Buildings
{
	public class BuildingUpgradeFinishCommand : INetCommand, INetCommand<BuildingUpgradeFinishSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private PlayerProfile _playerProfile;

		public void Execute (BuildingUpgradeFinishSummary data)
		{
			var location = _locationModel.Current;
			if(location.Initialized && (location.Id == _playerProfile.PlayerInfo.UserId || !Constants.Configuration.ASYNC_REQUESTS))
			{
				location.Logics.Get<LocationUpgradeLogic>().Finish(data.objectId);
			}
		}
	}
}
