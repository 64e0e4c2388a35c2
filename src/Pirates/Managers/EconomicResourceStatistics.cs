using System.Collections.Generic;
using Pirates.Types;

namespace Pirates.Managers {
    /// <summary>
    /// Статистика по ресурсу.
    /// </summary>
    public class EconomicResourceStatisticData {
        /// <summary>
        /// Id ресурса.
        /// </summary>
        public int ResourceId;
        /// <summary>
        /// Имя.
        /// </summary>
        public string Name;
        /// <summary>
        /// Доступно.
        /// </summary>
        public int Available;
        /// <summary>
        /// Здания для добычи.
        /// </summary>
        public readonly List<EconomicBuildingStatistic> ProductionBuildings;
        /// <summary>
        /// Здание хранилища.
        /// </summary>
        public EconomicBuildingStatistic VaultBuilding;
        /// <summary>
        /// Бонусы к увелечению добычи.
        /// </summary>
        public readonly List<BonusStatistic> IncreaseProductionBonuses;

        /// <summary>
        /// The lists are created once and are readonly; callers fill them in place.
        /// </summary>
        public EconomicResourceStatisticData(int resourceId) {
            ResourceId = resourceId;
            ProductionBuildings = new List<EconomicBuildingStatistic>();
            IncreaseProductionBonuses = new List<BonusStatistic>();
        }
    }

    /// <summary>
    /// Статистика по еде.
    /// </summary>
    public sealed class FoodResourceStatisticData : EconomicResourceStatisticData{
        /// <summary>
        /// Статистика по юнитам.
        /// </summary>
        public readonly List<UnitStatistic> Units;

        public FoodResourceStatisticData()
            : base((int)ResourceType.Food) {
            Units = new List<UnitStatistic>();
        }
    }
}
