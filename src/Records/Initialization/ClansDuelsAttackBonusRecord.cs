/*
 * Nested data for clan duel attack bonuses: stages, each holding item lists grouped by stars.
 */
#region using

using Common.Data;

#endregion

namespace Records.Initialization {
    public class ItemByStarRecord {
        public ItemCount[] items;
    }

    public class ItemOnStageRecord {
        public ItemByStarRecord[] itemsByStars;
    }

    public class ClansDuelsAttackBonusRecord {
        public ItemOnStageRecord[] itemsOnStages;
    }
}
