using Common.Data;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Buys an item of the clan shop (the shop window's buy popup) through the clanBuyItem request.
    /// </summary>
    public class ActionClanShopBuy : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        private readonly ItemLevelCount _item;

        public ActionClanShopBuy(ItemLevelCount item)
        {
            _item = item;
        }

        public override bool Do()
        {
            _serverRequest.clanBuyItem(_item);
            return true;
        }
    }
}
