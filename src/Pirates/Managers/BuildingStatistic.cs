namespace Pirates.Managers {
    /// <summary>
    /// Видимая информация об определенном типе здания.
    /// </summary>
    public class BuildingStatistic {
        /// <summary>
        /// Название.
        /// Отображение на интерфейсе.
        /// </summary>
        public string Name;
        /// <summary>
        /// Ёмкость.
        /// Текущая вместимость ресурса.
        /// </summary>
        public int Capacity;
        /// <summary>
        /// Уровень.
        /// </summary>
        public int Level;
    }
}
