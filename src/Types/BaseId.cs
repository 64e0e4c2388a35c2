namespace Types
{
    /// <summary>
    /// Defined ids for found bases
    /// </summary>
    public class BaseId
    {
        /// <summary>
        /// 0 means the base currently in use, not a stored base.
        /// </summary>
        public const int CurrentBase = 0;
        public const int Base1 = 1;
        public const int Base2 = 2;
    }
}
