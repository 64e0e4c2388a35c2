namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Clean button of the building ring menu.
    /// </summary>
    public class CleanButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
