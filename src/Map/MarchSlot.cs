/*
 * Holds one troop slot of a march: its position index, unit id, level, count, overflow count and a
 * removal mark. SortId and SortLevel expose id and level to unit comparers.
 */
namespace Map
{
    public class MarchSlot : IUnitComparer
    {
        public int index;
        public int id;
        public int level;
        public int count;
        public int overCount;
        public bool markToRemove;

        /// <summary>
        /// A slot is empty only when every number is zero and it is not marked for removal. Reset
        /// restores this state but keeps index.
        /// </summary>
        public bool IsEmpty
        {
            get { return id == 0 && level == 0 && count == 0 && overCount == 0 && !markToRemove; }
        }

        public int SortId
        {
            get { return id; }
        }

        public int SortLevel
        {
            get { return level; }
        }

        public void Reset()
        {
            count = 0;
            overCount = 0;
            markToRemove = false;
            id = 0;
            level = 0;
        }

        public MarchSlot Copy()
        {
            return new MarchSlot()
            {
                index = index, id = id, level = level, count = count, overCount = overCount, markToRemove = markToRemove
            };
        }
    }
}
