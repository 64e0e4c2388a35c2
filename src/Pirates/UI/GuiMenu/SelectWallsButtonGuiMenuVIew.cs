namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Select walls button of the building ring menu.
    /// </summary>
    public class SelectWallsButtonGuiMenuVIew : GuiMenuViewBase
    {
    }
}
