namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Turn walls button of the building ring menu.
    /// </summary>
    public class TurnWallsButtonGuiMenuVIew : GuiMenuViewBase
    {
    }
}
