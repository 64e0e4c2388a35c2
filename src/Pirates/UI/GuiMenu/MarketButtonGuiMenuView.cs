namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Market button of the building ring menu.
    /// </summary>
    public class MarketButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
