namespace Pirates.Managers
{
    /// <summary>
    /// A rune set in a slot of a hero item: the item's object id, the rune's id and level, and
    /// the slot.
    /// </summary>
    public class RuneItem
    {
        public RuneItem(int objectId, int id, int slotId, int level)
        {
            ObjectId = objectId;
            Id = id;
            SlotId = slotId;
            Level = level;
        }

        public int ObjectId { get; private set; }
        public int Id { get; private set; }
        public int SlotId { get; private set; }
        public int Level { get; private set; }
    }
}
