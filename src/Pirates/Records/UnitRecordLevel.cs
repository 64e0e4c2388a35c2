/*
 * Pairs a unit record with a chosen level and that level's stats.
 */
namespace Pirates.Records
{
    public class UnitRecordLevel
    {
        #region Public fields

        public UnitRecord      @record;
        public int             level;
        public UnitLevelRecord levelRecord;

        #endregion
    }
}
