/*
 * Opening data for the troop-creation window: a unit id and level fixed at construction, plus a
 * count that starts at 0 with the id-level constructor and can be changed later through Count.
 */
using Common.Data;
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class CreateTroopsWindowData : WindowData
    {
        private int _id;

        private int _level;

        private int _count;

        public CreateTroopsWindowData(int unitId, int unitLevel)
        {
            _id = unitId;
            _level = unitLevel;
        }

        /// <summary>
        /// Copies the three values, so later changes to item do not reach this data.
        /// </summary>
        public CreateTroopsWindowData(ItemLevelCount item)
        {
            _id = item.id;
            _level = item.level;
            _count = item.count;
        }

        public int UnitId
        {
            get { return _id; }
        }

        public int UnitLevel
        {
            get { return _level; }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

    }
}
