/*
 * Builds a summary of the hourly rates of the five main resources in the player's own location. It
 * follows the same pattern as the other location-based requests. If the location is not loaded, it
 * waits for the Loading event of the self location, then builds the data and publishes it through
 * Data.
 */
using Injection;
using Locations;
using Locations.Managers;
using Locations.Logics;
using Pirates.UI;
using Locations.PathSearchers;
using Pirates.Records;
using Pirates.Types;
using Types;
using UnityEngine;

namespace Pirates.Managers
{
    public sealed class EconomicStatisticRequest : StatisticRequest<EconomicStatisticData>
    {
        [Inject]
        // LocationModel
        private LocationModel _locationModel;
        /// <summary>
        /// Null until the self location is handled; CreateData returns it as it stands.
        /// </summary>
        private EconomicStatisticData _data;
        
        public EconomicStatisticRequest()
        {
          
        }

		protected override EconomicStatisticData CreateData()
		{
			if (_offlineManager != null)
			{
				return _offlineManager.CreateEconomicData();	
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
				// Unsubscribing here keeps later loads of the own location from rebuilding the
				// summary.
				_locationModel.Loading -= LocationModelOnLoading;
				var logic = location.Get<ResourceLogic>();
				// The nested Resources initializer calls Add on the list the constructor created,
				// because that field is readonly. Entries are always added in the order Food,
				// Wood, Ore, Stone, Gold.
				_data = new EconomicStatisticData
				{
					Resources =
					{
						new ShortResourceStatisticData
						{
							ResourceId = ResourceId.Food,
							Name = UIText.FOOD,
							Value = MathHelper.Round(logic.GetHourlyRate(ResourceId.Food, true))
						},
						new ShortResourceStatisticData
						{
							ResourceId = ResourceId.Wood,
							Name = UIText.WOOD,
							Value = MathHelper.Round(logic.GetHourlyRate(ResourceId.Wood, true))
						},
						new ShortResourceStatisticData
						{
							ResourceId = ResourceId.Ore,
							Name = UIText.ORE,
							Value = MathHelper.Round(logic.GetHourlyRate(ResourceId.Ore, true)) 
						},
						new ShortResourceStatisticData
						{
							ResourceId = ResourceId.Stone,
							Name = UIText.STONE,
							Value = MathHelper.Round(logic.GetHourlyRate(ResourceId.Stone, true))
						},
						new ShortResourceStatisticData
						{
							ResourceId = ResourceId.Gold,
							Name = UIText.GOLD,
							Value = MathHelper.Round(logic.GetHourlyRate(ResourceId.Gold, true))
						}
					}
				};
            	
                // Published only after all five entries exist.
                Data = _data;
			}
		}
    }
}
