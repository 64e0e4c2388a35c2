namespace Pirates.Managers {
    /// <summary>
    /// Статистика для торговых караванов.
    /// </summary>
    public sealed class EconomicCaravanStatisticData {
        /// <summary>
        /// Статистика для рынка.
        /// </summary>
        public MarketStatistics Market;
    
        /// <summary>
        /// Market is created here so readers never see null when the request has not filled it.
        /// </summary>
        public EconomicCaravanStatisticData() {
            Market = new MarketStatistics();
        }

        /// <summary>
        /// Статистика для рынка.
        /// </summary>
        public sealed class MarketStatistics {
            /// <summary>
            /// Сумма.
            /// Вместимость.
            /// </summary>
            public int Capacity;
            /// <summary>
            /// Бонус.
            /// Скорость торговых караванов.
            /// </summary>
            public float CaravansSpeedBonus;
            /// <summary>
            /// Налоги, 0.1 - 10%.
            /// </summary>
            public float Tax;
        }
    }
}
