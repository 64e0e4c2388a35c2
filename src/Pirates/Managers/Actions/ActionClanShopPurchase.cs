using Common.Data;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Buys an item of the clan shop catalogue (the catalogue's purchase popup) through the clanPurchaseItem request.
    /// </summary>
    public class ActionClanShopPurchase : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        private readonly ItemLevelCount _item;

        public ActionClanShopPurchase(ItemLevelCount item)
        {
            _item = item;
        }

        public override bool Do()
        {
            _serverRequest.clanPurchaseItem(_item);
            return true;
        }
    }
}
