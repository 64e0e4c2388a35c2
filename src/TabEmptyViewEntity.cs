/*
 * Holds the texts, flags and item details that the quest tab views copy into the empty-state
 * panel. The views test an instance with the ! operator before reading it, a conversion this class
 * gets from its OverrodeOperator base.
 */
using Common.Data;
using UnityEngine;

public class TabEmptyViewEntity: OverrodeOperator
{
    public string TimerText { get; set; }

    public string Description { get; set; }

    public string RefreshButtonText { get; set; }

    public string ComingSoon { get; set; }

    public string QuestVipDeactivated { get; set; }

    public string VipStatus { get; set; }

    /// <summary>
    /// When false the views show the activate button, and the VIP tab also uses QuestVipDeactivated
    /// as its description.
    /// </summary>
    public bool ActivateVip { get; set; }

    public bool HasClan { get; set; }

    public string ClanMessage { get; set; }

    public string ActivateClanMessage { get; set; }

    public string QuestCompletedHint { get; set; }

    public string QuestCompletedHint1 { get; set; }

    public string QuestCompletedHint2 { get; set; }

    public string Available { get; set; }

    public string Apply { get; set; }

    public string NotAvailable { get; set; }

    public string BuyAnd { get; set; }

    public string ItemName { get; set; }

    public string ItemDescription { get; set; }

    /// <summary>
    /// 0 selects the NotAvailable text; any other value selects Available.
    /// </summary>
    public int ItemQuantity { get; set; }

    /// <summary>
    /// The views show this as a plain integer string.
    /// </summary>
    public int ItemPrice { get; set; }

    public AsyncSprite ItemIcon { get; set; }

    public IdLevel IdLevel { get; set; }
}
