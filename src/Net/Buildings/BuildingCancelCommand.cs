/*
 * Cancels the pending upgrade of the given object through LocationUpgradeLogic, but only when the
 * current location is initialized and belongs to the logged-in player; otherwise the message is
 * ignored.
 */
using Locations;
using Net.Summary;
using Injection;
using Locations.Logics;
using Locations.Managers;

namespace Net.Buildings
{
	public class BuildingCancelCommand : INetCommand, INetCommand<BuildingCancelSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private PlayerProfile _playerProfile;

		public void Execute (BuildingCancelSummary data)
		{
			var location = _locationModel.Current;
			if(location.Initialized && location.Id == _playerProfile.PlayerInfo.UserId)
			{
				location.Logics.Get<LocationUpgradeLogic>().Cancel(data.objectId);
			}
		}
	}
}
