/*
 * Carries a purchase request: the item id and whether it is instant, both fixed at construction.
 */
namespace Pirates.Managers.Actions
{
    public class ActionBuyItemsData : ActionData
    {
        public ActionBuyItemsData(int itemId, bool instant)
        {
            ItemId = itemId;
            Instant = instant;
        }

        public bool Instant
        {
            get;
            private set;
        }

        public int ItemId
        {
            get;
            private set;
        }
    }
}
