/*
 * Builds caravan and market statistics for the player's own location. Capacity comes from the
 * location's market building capacity buff. The tax is the level parameter of the first market
 * building, adjusted by a march cost buff. The speed bonus is the resource-march move speed buff.
 * When `_offlineManager` is set, it supplies the data instead. If the user location is not loaded
 * yet, the handler is subscribed to Loading and publishes the result later through Data.
 */
using Locations;
using Locations.Logics;
using Locations.Managers;
using Injection;
using Pirates.Types;
using Map;

namespace Pirates.Managers {
    /// <summary>
    /// Запрос на получение информации о торговых караванах.
    /// </summary>
    public sealed class EconomicCaravanStatisticRequest : StatisticRequest<EconomicCaravanStatisticData> {
        #region Dependency
      
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private BuffManager _buffManager;
        #endregion

        #region Private fields
        private EconomicCaravanStatisticData _data;
        #endregion

        #region Private methods
        protected override EconomicCaravanStatisticData CreateData() {
            if (_offlineManager != null) return _offlineManager.CreateEconomicCaravansData(); 
            
            if (_locationModel.User == null) {
                _locationModel.Loading += LocationModelOnLoading;
            } else {
                LocationModelOnLoading(_locationModel.User);
            }

            // This is still null when the build waits for the Loading event or when the loaded
            // location is not the player's own; the result then arrives only through Data.
            return _data;
        }

        private void LocationModelOnLoading(Location location) {
            if (location.IsSelf) {
                // The handler is removed once an own location is handled, so later loads do not
                // rebuild the data. Loads of other locations leave it subscribed.
                _locationModel.Loading -= LocationModelOnLoading;
                var tax = 0f;
                var capacity = (int) location.Get<LocationBuffManager>().GetBuildingCapacityByBuildingId((int) BuildingType.Market);

                var buildings = location.Get<LocationBuildingManager>().GetByBuildingId((int) BuildingType.Market, ListPool<LocationBuilding>.Pop());
                // With no market building the tax stays 0 before the cost buff is applied. The
                // list is borrowed from the pool, so it is pushed back right after use and must
                // not be kept.
                if (buildings.Count > 0)
                    tax = buildings[0].BuildingLevelInfo.param;
                ListPool.Push(buildings);

                var costBuffValue = _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Undefined, BuffType.Cost, false);
                // The cost buff transforms the raw level parameter. Its exact formula is up to the
                // buff value's Calculate.
                tax = costBuffValue.Calculate(tax);

                _data = new EconomicCaravanStatisticData {
                    Market = new EconomicCaravanStatisticData.MarketStatistics {
                        CaravansSpeedBonus = _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Move, BuffType.Speed, (int)MarchType.Resources, false).Percent,
                        Tax = tax,
                        Capacity = capacity
                    }
                };

                Data = _data;
            }
        }
        #endregion
    }
}
