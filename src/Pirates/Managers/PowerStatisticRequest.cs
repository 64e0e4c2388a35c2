/*
 * Computes the player's power rating, split into buildings, troops, researches and hero. Like the
 * troops request, it returns offline data when an offline manager is set. Otherwise it waits for
 * the player's own location, sums rating points from the records, and publishes the totals through
 * Data.
 */
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Records;

namespace Pirates.Managers
{
    /// <summary>
    /// Integer totals of rating points for each category.
    /// </summary>
    public sealed class PowerStatisticData
    {
        public int Buildings;

        public int Troops;

        public int Researches;

        public int Hero;
    }

    public sealed class PowerStatisticRequest : StatisticRequest<PowerStatisticData>
    {
        [Inject] private LocationModel _locationModel;

        [Inject] private UnitRecordMap _unitRecordMap;

        [Inject] private CardManager _cardManager;

        [Inject] private CardsRecordMap _cardsRecordMap;

        [Inject] private HeroManager _heroManager;

        private PowerStatisticData _data;

        protected override PowerStatisticData CreateData()
        {
            if (_offlineManager != null)
                return _offlineManager.CreatePowerData();

            if (_locationModel.User == null)
                _locationModel.Loading += LocationModelOnLoading;
            else
                LocationModelOnLoading(_locationModel.User);

            return _data;
        }

        private void LocationModelOnLoading(Location location)
        {
            if (location.IsSelf)
            {
                _locationModel.Loading -= LocationModelOnLoading;

                int researches = 0;
                int troops = 0;
                int buildings = 0;

                //
                //BUILDINGS
                //
                foreach (LocationBuilding building in location.Get<Locations.Managers.LocationBuildingManager>().Collection)
                    buildings += building.BuildingLevelInfo.ratingPoints;

                //
                //TROOPS
                //
                foreach (ItemLevelCount item in location.Get<LocationTotalAliveUnits>().Collection)
                    troops += _unitRecordMap.GetById(item.id).GetLevelInfo(item.level).ratingPoints*item.count;

                //
                //RESEARCHES
                //
                foreach (var card in _cardManager.GetActiveCards)
                    researches += _cardsRecordMap.GetItemById(card.Key).GetLevel(card.Value).ratingPoints;

                //HERO
                var hero = _heroManager.Power;

                _data = new PowerStatisticData {Buildings = buildings, Hero = hero, Researches = researches, Troops = troops};

                // Setting Data signals observers that the totals are ready.
                Data = _data;
            }
        }
    }
}
