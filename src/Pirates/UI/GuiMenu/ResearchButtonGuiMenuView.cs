namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Research button of the building ring menu.
    /// </summary>
    public class ResearchButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
