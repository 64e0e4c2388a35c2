/*
 * Fills the empty-state panel of the tab for quest type 1 from a TabEmptyViewEntity. When HasClan
 * is false, the panel shows the clan message and needs activation; otherwise it shows the regular
 * description. The timer is shown in both cases, and the remaining fields copy item, price and
 * button texts.
 */
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.UI.Views
{
    public class QuestGeneralTabView : QuestTabBaseView
    {
        public override void SetEmptyTabViewData(TabEmptyViewEntity data)
        {
            // Returns without touching the panel when either the panel reference or the data
            // converts to false.
            if (!_tabEmptyView || !data)
                return;
            
            _tabEmptyView.DescriptionText = !data.HasClan ? data.ClanMessage : data.Description;
            _tabEmptyView.ActivateButtonLabel = data.ActivateClanMessage;            
            _tabEmptyView.ShowTimer = true;
            // True only when the entity reports no clan, matching the ClanMessage choice above.
            _tabEmptyView.NeedToActivate = !(data.HasClan);
            _tabEmptyView.RefreshButtonLabel = data.RefreshButtonText;
            _tabEmptyView.QuestCompletedHint = data.QuestCompletedHint;
            _tabEmptyView.QuestCompletedHint1 = data.QuestCompletedHint1;
            _tabEmptyView.QuestCompletedHint2 = data.QuestCompletedHint2;
            _tabEmptyView.ItemName = data.ItemName;
            _tabEmptyView.ItemDescription = data.ItemDescription;
            _tabEmptyView.ItemQuantity = data.ItemQuantity;
            // Only a quantity of exactly 0 shows NotAvailable; any other value, negative included,
            // shows Available.
            if (data.ItemQuantity == 0)
            {
                _tabEmptyView.ItemAvaible = data.NotAvailable;
            }
            else
            {
                _tabEmptyView.ItemAvaible = data.Available;
            }
            
            _tabEmptyView.ItemSprite = data.ItemIcon;
            _tabEmptyView.ItemPrice = data.ItemPrice.ToString();
            _tabEmptyView.IdLevel = data.IdLevel;
            _tabEmptyView.Buy = data.BuyAnd;
            _tabEmptyView.Apply = data.Apply;
        }
    }
}
