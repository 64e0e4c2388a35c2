using System.Collections.Generic;

namespace Pirates.Managers {
    /// <summary>
    /// Экономическая статистика: бонусы, различные показатели.
    /// </summary>
    public sealed class EconomicGeneralInfoStatisticData {
        /// <summary>
        /// Бонусы к скорости строительства.
        /// </summary>
        public readonly List<BonusStatistic> ConstructionSpeedBonuses;
        /// <summary>
        /// Бонусы к времени строительства.
        /// </summary>
        public readonly List<BonusStatistic> ConstructionTimeBonuses;
        /// <summary>
        /// Есть ли бонус от реликвии "Второй строитель".
        /// </summary>
        public bool EnabledSecondBuilder;
        /// <summary>
        /// Бонусы к скорости исследования.
        /// </summary>
        public readonly List<BonusStatistic> ResearchesSpeedBonuses;
        /// <summary>
        /// Бонусы к времени исследования.
        /// </summary>
        public readonly List<BonusStatistic> ResearchesTimeBonuses;
        /// <summary>
        /// Есть ли бонус от реликвии "Оракул".
        /// </summary>
        public bool EnabledOracle;
        /// <summary>
        /// Бонусы к скорости крафта.
        /// </summary>
        public readonly List<BonusStatistic> CraftSpeedBonuses;

        /// <summary>
        /// All lists start empty so readers never see null, even when no buffs match.
        /// </summary>
        public EconomicGeneralInfoStatisticData() {
            ConstructionSpeedBonuses = new List<BonusStatistic>();
            ResearchesSpeedBonuses = new List<BonusStatistic>();
            ConstructionTimeBonuses = new List<BonusStatistic>();
            ResearchesTimeBonuses = new List<BonusStatistic>();
            CraftSpeedBonuses = new List<BonusStatistic>();
        }
    }
}
