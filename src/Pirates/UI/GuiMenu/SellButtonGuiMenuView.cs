namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Sell button of the building ring menu.
    /// </summary>
    public class SellButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
