/*
 * Plain data records for a dower chest: the first-card item and its percentage, card prices as
 * item counts keyed by ccLevel, and card-to-reward id pairs.
 */
using Common.Data;

namespace Records.Initialization
{
    public class DowerChestInfoRecord
    {
        public int itemIdFirstCard;
        public int percentFirstCard;
        public CardPriceRecord[] cardsPricesByCCLevel;
        public CardRewardInfoRecord[] cards;
    }
    public class CardRewardInfoRecord
    {
        public int id;
        public int rewardId;
    }
    public class CardPriceRecord
    {
        public int ccLevel;
        public ItemCount[] itemsCount;
    }
}
