/*
 * Immutable window data naming an item by id and object id, together with a hero slot type and
 * slot id, set once in the constructor.
 */
using Pirates.Managers;
using Types;

namespace Pirates.UI.WindowsData
{
    public class DescriptionThingWindowData : WindowData
    {
        public readonly int Id;
        public readonly int ObjectId;
        public readonly HeroSlotType HeroSlotType;
        public readonly int HeroSlotId;

        private int _id;
        private int _objectId;
        private HeroSlotType _heroSlotType;
        private int _heroSlotId;

        public DescriptionThingWindowData(int id, int objectId, HeroSlotType heroSlotType, int heroSlotId)
        {
            Id = id;
            ObjectId = objectId;
            HeroSlotType = heroSlotType;
            HeroSlotId = heroSlotId;
        }

        /// <summary>
        /// Prints the four public values in constructor order after a class tag.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[DescriptionThingWindowData] {0} {1} {2} {3}", Id, ObjectId, HeroSlotType, HeroSlotId);
        }
    }
}
