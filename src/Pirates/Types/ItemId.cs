namespace Pirates.Types
{
    /// <summary>
    /// Fixed item ids; these numbers must match the item catalogue.
    /// </summary>
    public class ItemId
    {
        /// <summary>
        /// Смена герба
        /// </summary>
        public const int ChangeClanGerb = 148;
        /// <summary>
        /// Смена имени
        /// </summary>
        public const int ChangeClanName = 145;
        public const int E_GERB = ChangeClanGerb;
        public const int CLAN_RENAME = ChangeClanName;
        /// <summary>
        /// Очки доблести
        /// </summary>
        public const int ProwessPoints = 4001;
        /// <summary>
        /// Очки лояльности
        /// </summary>
        public const int LoyalityPoints = 4002;

        /// <summary>
        /// Ids from 4001 up share one numeric range.
        /// </summary>
        public const int ChangeSkin = 4005;
    }
}
