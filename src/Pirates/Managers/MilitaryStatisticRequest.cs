/*
 * Reports the total number of living units in the player's own location. With no offline manager,
 * it either builds the data at once or waits for the Loading event of the self location. It then
 * publishes the result through Data, and until then CreateData returns null.
 */
using Injection;
using Locations;
using Locations.Logics;
using UnityEngine;

// MilitaryStatisticRequest
// MilitaryStatisticData
namespace Pirates.Managers
{
	public sealed class MilitaryStatisticData
	{
		public int TroopsTotal;
	}

	public sealed class MilitaryStatisticRequest : StatisticRequest<MilitaryStatisticData>
	{
		[Inject] private LocationModel _locationModel;
		/// <summary>
		/// Null until the self location is handled.
		/// </summary>
		private MilitaryStatisticData _data;
		protected override MilitaryStatisticData CreateData()
		{
			if (_offlineManager != null)
			{
				return _offlineManager.CreateMilitaryData();	
			}
			
			if (_locationModel.User == null)
			{
				_locationModel.Loading += LocationModelOnLoading;
			}
			else
			{
				LocationModelOnLoading(_locationModel.User);
			}
			return _data;
		}

		private void LocationModelOnLoading(Location location)
		{
			if (location.IsSelf)
			{
				// Unsubscribing keeps later loads of the own location from republishing.
				_locationModel.Loading -= LocationModelOnLoading;
				_data = new MilitaryStatisticData
				{
					TroopsTotal = location.Get<LocationTotalAliveUnits>().TotalUnitCount
				};
				Data = _data;
			}
		}
	}
}
