/*
 * Data for test fights: per building level, capacities by type and item level caps, plus item
 * prices given as required item counts.
 */
#region using

using Common.Data;

#endregion

namespace Records.Initialization {
    public class TestFightBuildingLevelsInfo {
        public int level;
        public TestFightCapacityRecord[] capacity;
        public TestFightMaxItemLevelRecord[] maxItemLevels;
    }

    /// <summary>
    /// Capacity allowed for one type at the building level whose list contains this entry.
    /// </summary>
    public class TestFightCapacityRecord {
        public int type;
        public int capacity;
    }

    public class TestFightInfoRecord {
        public TestFightBuildingLevelsInfo[] buildingLevels;
        public TestFightItemPriceRecord[] itemsPrices;
    }

    public class TestFightItemPriceRecord {
        public int id;
        public int type;
        public int level;
        public ItemCount[] requirements;
    }

    public class TestFightMaxItemLevelRecord {
        public int id;
        public int type;
        public int level;
    }
}
