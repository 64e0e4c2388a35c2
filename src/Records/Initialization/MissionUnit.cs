/*
 * Plain data linking a building id to its IdLevelQuantity unit entries.
 */
using Common.Data;

namespace Records.Initialization 
{
    public class MissionUnit
    {
        public int buildingId;
        public IdLevelQuantity[] units;
    }
}
