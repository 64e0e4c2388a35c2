/*
 * Collects the player's construction, research and crafting bonus lists, plus two flags for extra
 * builder and researcher capacity, once the player's own location is available. CreateData returns
 * offline data when an offline manager exists. Otherwise it builds the data at once if the user
 * location is loaded, or subscribes to Loading and publishes later through Data. Each list is
 * filled from the buff records that match one actor type, action type and buff type.
 */
using System.Collections.Generic;
using Locations;
using Locations.Logics;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers {
    /// <summary>
    /// Запрос на получение экономической статистики: бонусы к скоростям и временам.
    /// </summary>
    public sealed class EconomicGeneralInfoStatisticRequest : StatisticRequest<EconomicGeneralInfoStatisticData> {
        #region Dependency

        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject] 
        private BuffManager _buffManager;
        #endregion

        #region Private fields
        
        private EconomicGeneralInfoStatisticData _data;
        #endregion

        #region Private methods
        protected override EconomicGeneralInfoStatisticData CreateData() {
            if (_offlineManager != null) return _offlineManager.CreateEconomicGeneralInfoData();
            
            if (_locationModel.User == null)
                _locationModel.Loading += LocationModelOnLoading;
            else {
                LocationModelOnLoading(_locationModel.User);
            }

            // This is null when the build is deferred to the Loading event or when the current
            // user location is not the player's own.
            return _data;
        }

        private void LocationModelOnLoading(Location location) {
            if (location.IsSelf) {
                // The handler unsubscribes on the first own location, so the data is built once. A
                // fresh data object is created each time, so no lists carry over.
                _locationModel.Loading -= LocationModelOnLoading;

                _data = new EconomicGeneralInfoStatisticData();

                FillBy(_data.ConstructionSpeedBonuses, GameObjectType.Building, GameActionType.ChangeLevel, BuffType.Speed);
                FillBy(_data.ConstructionTimeBonuses, GameObjectType.Building, GameActionType.ChangeLevel, BuffType.Time);

                FillBy(_data.CraftSpeedBonuses, GameObjectType.HeroItem, GameActionType.Produce, BuffType.Speed);

                FillBy(_data.ResearchesSpeedBonuses, GameObjectType.Card, GameActionType.ChangeLevel, BuffType.Speed);
                FillBy(_data.ResearchesTimeBonuses, GameObjectType.Card, GameActionType.ChangeLevel, BuffType.Time);

                // Any positive builder capacity buff turns the second-builder flag on. The
                // researcher capacity buff does the same for the oracle flag on the next line.
                _data.EnabledSecondBuilder = _buffManager.GetBuffValue(GameObjectType.Builder, GameActionType.Undefined, BuffType.Capacity, false).Value > 0f;
                _data.EnabledOracle = _buffManager.GetBuffValue(GameObjectType.Researcher, GameActionType.Undefined, BuffType.Capacity, false).Value > 0f;
                
                Data = _data;
            }
        }

        /// <summary>
        /// Appends one BonusStatistic per matching buff record, copying its name, value and value
        /// type, and takes the bonus type from AsBonusType. Existing list entries are kept. The
        /// record list comes from the pool and is pushed back after the loop, so it must not
        /// outlive this call.
        /// </summary>
        private void FillBy(List<BonusStatistic> list, GameObjectType actorType, GameActionType actionType, BuffType buffType) {
            var records = _buffManager.GetBuffRecords(actorType, actionType, buffType, ListPool<BuffRecord>.Pop());
            foreach (var buff in EnumerablePool.Enumerator<BuffRecord>(records)) {
                list.Add(new BonusStatistic {
                    Name = buff.name,
                    Type = AsBonusType(buff),
                    ValueType = buff.valueType,
                    Value = buff.value,
                });
            }
            ListPool.Push(records);
        }
        #endregion
    }
}
