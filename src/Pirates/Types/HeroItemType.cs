namespace Pirates.Types
{
    /// <summary>
    /// Hero item effect kinds stored as ints; the values are fixed codes.
    /// </summary>
    public class HeroItemType
    {
        /// <summary>Восстановление жизни</summary>
        public const int INCREASE_HEALTH = 0;

        /// <summary>Увеличение скорости перемещения</summary>
        public const int INCREASE_SPEED = 1;

        /// <summary>Увеличение урона</summary>
        public const int INCREASE_DAMAGE = 2;

        /// <summary>Увеличение скорости атаки</summary>
        public const int INCREASE_ATTACK_SPEED = 3;

        /// <summary>Уменьшение время лечения на базе</summary>
        public const int REDUCE_TREATMENT_TIME = 4;
    }
}
