/*
 * Passes the received building list to LocationBuildingManager.Recharge for the current location,
 * doing nothing until the location is initialized; the location's owner is not checked.
 */
using Locations;
using Net.Summary;
using Locations.Managers;
using Injection;

namespace Net.NetCommands.Buildings
{
	public class BuildingsRechargeCommand : INetCommand, INetCommand<BuildingsRechargeSummary>
	{
		[Inject]
		private LocationModel _locationModel;
		
		public void Execute (BuildingsRechargeSummary data)
		{
			var location = _locationModel.Current;
			if(location.Initialized)
			{
				location.Managers.Get<Locations.Managers.LocationBuildingManager>().Recharge(data.buildings);
			}
		}
	}
}
