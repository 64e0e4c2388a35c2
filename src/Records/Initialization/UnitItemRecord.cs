/*
 * Data for a unit item: id, type, texts, x and y values, and one record per level.
 */
namespace Records.Initialization
{
    public class UnitItemRecord
    {
        public int id;
        public int type;
        public string  name;
        public string description;
        public int x;
        public int y;
        public UnitItemLevelRecord[] levels;

        /// <summary>
        /// An index past the end falls back to level 0. Example: with three levels, GetLevel(5)
        /// returns levels[0]. A negative level throws.
        /// </summary>
        public UnitItemLevelRecord GetLevel(int level)
        {
            if (levels == null || levels.Length == 0) return null;

            return levels.Length > level ? levels[level] : levels[0];
        }

        public int GetLevelCount
        {
            // Returns the highest level index, Length - 1. Null gives 0, but an empty array gives
            // -1.
            get { return levels == null ? 0 : levels.Length - 1; }
        }
    }
}
