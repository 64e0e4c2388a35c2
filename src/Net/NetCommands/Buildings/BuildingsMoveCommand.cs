/*
 * Applies a server list of building moves to the current location, but only to an initialized
 * location that is not the player's own; null data is ignored.
 */
using Locations;
using Injection;
using Net.Summary;

namespace Net.NetCommands.Buildings
{
	public class BuildingsMoveCommand : INetCommand, INetCommand<BuildingsMoveSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		public void Execute (BuildingsMoveSummary data)
		{
			var location = _locationModel.Current;
			if(data != null && location.Initialized && !location.IsSelf)
			{
				location.Managers.Get<Locations.Managers.LocationBuildingManager>().Move(data.list);
			}
		}
	}
}
