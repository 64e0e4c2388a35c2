/*
 * Applies a server change of a building's type id and level to the current location through
 * LocationBuildingManager, once that location is initialized; the location's owner is not checked.
 */
using Locations;
using Locations.Logics;
using Net.Summary;
using Injection;

namespace Net.NetCommands.Buildings
{
	public class BuildingChangeIdCommand : INetCommand, INetCommand<BuildingChangeIdSummary>
	{
		[Inject]
		private LocationModel _locationModel;

		public void Execute (BuildingChangeIdSummary data)
		{
			var location = _locationModel.Current;
			if(location.Initialized)
			{
				location.Managers.Get<Locations.Managers.LocationBuildingManager>().ChangeBuildingId(data.ObjectId, data.BuildingId, data.Level);
			}
		}
	}
}
