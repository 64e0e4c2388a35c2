/*
 * Handler for building collect messages whose Execute is empty, so the received data has no effect
 * on the client.
 */
using Locations;
using Locations.Logics;
using Net.Summary;
using Injection;

namespace Net.NetCommands.Buildings
{
	public class BuildingCollectCommand : INetCommand, INetCommand<BuildingCollectSummary>
	{

		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private PlayerProfile _playerProfile;

		public void Execute (BuildingCollectSummary data)
		{
		}
	}
}
