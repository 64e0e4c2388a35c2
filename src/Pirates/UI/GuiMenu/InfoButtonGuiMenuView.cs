namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Info button of the building ring menu.
    /// </summary>
    public class InfoButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
