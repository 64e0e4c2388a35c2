namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Crusade button of the building ring menu.
    /// </summary>
    public class CrusadeButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
