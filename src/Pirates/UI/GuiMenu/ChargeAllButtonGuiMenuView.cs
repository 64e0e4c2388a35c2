namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Charge all button of the building ring menu.
    /// </summary>
    public class ChargeAllButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
