namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Charge button of the building ring menu.
    /// </summary>
    public class ChargeButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
