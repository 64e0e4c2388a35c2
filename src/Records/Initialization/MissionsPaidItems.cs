/*
 * Plain data for paid mission items: fight items, older paid item records with their requirements,
 * and lists of item ids per mission. PaidItemType and PaidItemUseType hold only named integer
 * constants.
 */
using System.Runtime.CompilerServices;
using Common.Data;
using SimpleJSON;

namespace Records.Initialization
{
    public class MissionsPaidItems
    {
        public FightPaidItemRecord[] fightItems;
        public PaidItemRecordOld[] paidItems;
        public PaidItemsByMissions[] paidItemsByMissions;
    }
    public class PaidItemRecordOld
    {
        public int objectId;
        public int type;
        public int useType;
        public int fightItemId;
        public int timeIncrease;
        /// <summary>
        /// Requirements are given as item counts.
        /// </summary>
        public ItemCount[] requirements;
    }

    public class PaidItemType
    {
        public const int WHITHOUT_SPELLS_AND_UNITS = 0;
        public const int UNITS = 1;
        public const int SPELLS = 2;
    }

    public class PaidItemUseType
    {
        public const int IN_FIGHT = 0;
        public const int AFTER_FIGHT_TIME_EXCEEDED = 1;
        public const int AFTER_FIGHT_ITEMS_LOST = 2;
    }

    public class FightPaidItemRecord
    {
        public int objectId;
        public ItemLevelCount item;
    }

    public class PaidItemsByMissions
    {
        public int id;
        /// <summary>
        /// Item ids belonging to the mission with this id.
        /// </summary>
        public int[] items;
    }
}
