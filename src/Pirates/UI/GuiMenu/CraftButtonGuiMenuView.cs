namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Craft button of the building ring menu.
    /// </summary>
    public class CraftButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
