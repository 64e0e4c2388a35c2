/*
 * Runs a purchase popup that spends a stored item, read from the local player's storage under id
 * 4002, instead of clan prowess, and also caps the quantity by the clan shop's remaining stock. It
 * reuses the base mediator's picker flow and only overrides settings, limits and the buy action.
 * The shop purchase event is subscribed only while the popup is shown. Each purchase rechecks the
 * limits, and the popup closes itself once the shop reports zero stock. Buying queues an
 * ActionClanShopBuy rather than the base shop purchase action.
 */
using Common.Data;
using Pirates.Managers;
using System;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Types;
using Managers;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanBuyPopupMediator : ClanPurchasePopupMediator
    {
        public ClanBuyPopupMediator() : base() { }

        public override void Mediate(object value)
        {
            // The base Mediate writes its own defaults into these fields, so the overrides below
            // must come after it or they would be overwritten.
            base.Mediate(value);

            Title = UIText.LoyalityPointsBuy;
            ActionType = GameActionType.ClanBuy;
            BuyKey = UIText.Buy;
            ResourceId = 4002;
        }

        public override void ShowStart()
        {
            // This must be set before base.ShowStart, which reads ResourceIcon while building the
            // content and falls back to its own icon only when the field is empty.
            ResourceIcon = "loyalty_icon";

            base.ShowStart();

            // Another purchase can change the shop stock while the popup is open, so Validate
            // reruns to clamp the count and possibly close the popup.
            _clanManager.SHOP_PURCHASE += ShopPurchaseHandler;
        }

        public override void HideStart()
        {
            base.HideStart();

            _clanManager.SHOP_PURCHASE -= ShopPurchaseHandler;
        }

        private void ShopPurchaseHandler(ClanShopPurchaseSummary summary)
        {
            Validate();
        }

        protected override int Points
        {
            get
            {
                return _storage.GetItemValue(4002, 1);
            }
        }

        protected override int MaxCount
        {
            get
            {
                var max = base.MaxCount;

                var shopItem = _clanManager.GetShopItem(Item.id, Item.level);

                // If no shop item is found, the stock counts as 0, which makes MaxCount 0 and
                // sends Buy to the confirm dialog.
                var cuntCount = shopItem == null ? 0 : shopItem.count;

                // A stock of -1 means no stock limit, so only the affordability cap applies. With
                // base 7 and stock 3 the result is 3; with stock -1 it is 7.
                if (cuntCount == -1)
                    return max;

                return Math.Min(cuntCount, max);
            }
        }

        protected override void Validate()
        {
            // The count is pulled down first when the stock has shrunk below it, so the base
            // Validate writes a count and price that are still within range.
            if (_count > MaxCount)
                _count = MaxCount;

            Target.MaxCount = MaxCount;

            base.Validate();

            var shopItem = _clanManager.GetShopItem(Item.id, Item.level);

            // The popup closes only when a shop item exists and its stock is exactly 0; a missing
            // item leaves it open.
            if (shopItem != null && shopItem.count == 0)
            {
                Close(false);
            }
        }

        protected override void BuyHandler()
        {
            // There are three outcomes: nothing can be bought gives a confirm dialog, a zero
            // quantity with stock available gives an error, and otherwise the buy is queued for
            // the chosen count and the popup closes.
            if (MaxCount == 0)
            {
                _actionManager.AddAction(new ActionConfirm("loyality_points", "loyality_points_no"));
            }
            else if (_count == 0 && MaxCount > 0)
            {
                _notification.NotifyError("vailor_points_buy_error");
            }
            else
            {
                var record = new ItemLevelCount(Item.id, Item.level, _count);

                _actionManager.AddAction(new ActionClanShopBuy(record));
                
                Close(false);
            }
        }
    }
}
