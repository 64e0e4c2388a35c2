/*
 * Plain holder for a unit's owner, id, level, total count and current count.
 */
namespace Locations.Battle
{
    public class UnitStatus
    {
        public int OwnerId;
        public int UnitId;
        public int UnitLevel;
        public int TotalCount;
        public int Count;
    }
}
