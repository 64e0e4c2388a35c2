/*
 * Starts upgrades on the player's own initialized location by adding each received object id to
 * LocationUpgradeLogic.
 */
using Locations;
using Net.Summary;
using Injection;
using Locations.Logics;

namespace Net.NetCommands.Buildings
{
	public class BuildingsUpgradeCommand : INetCommand, INetCommand<BuildingsUpgradeSummary>
	{
		[Inject]
		LocationModel _locationModel;

		[Inject]
		PlayerProfile _playerProfile;

		public void Execute (BuildingsUpgradeSummary data)
		{
			var location = _locationModel.Current;
			if (location.Initialized && location.Id == _playerProfile.PlayerInfo.UserId)
			{
				var logic = location.Logics.Get <LocationUpgradeLogic>();
				foreach(var objectId in data.objectIds)
				{
					// Every id is added with false as the second argument; an empty id array adds
					// nothing.
					logic.Add(objectId, false);
				}
			}
		}
	}
}
