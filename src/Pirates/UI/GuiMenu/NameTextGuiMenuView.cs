namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the name label above the buttons of the building ring menu.
    /// </summary>
    public class NameTextGuiMenuView : GuiMenuViewBase
    {
    }
}
