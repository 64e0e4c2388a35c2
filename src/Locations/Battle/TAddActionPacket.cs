using JetBrains.Annotations;

namespace Locations.Battle
{
    /// <summary>
    /// One player action as sent: what is used, at which step, by whom and where.
    /// </summary>
    public class TAddActionPacket
    {

        [NotNull]
        public TUserActionType type;
        public int step;
        public int id;
        public int level;
      // количество пачек юнитов с конкретным id и конкретным уровнем, например, 6 гербиков 5 уровня, 17 гербиков 13 уровня, 1351 гербик 15 уровня, здесь указывается сколько таких пачек!
        public int count;
        public int ownerId;
        public int orderId;
        public Point coords;
    }
    
}
