namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Upgrade button of the building ring menu.
    /// </summary>
    public class UpgradeBuildingGuiMenuView : GuiMenuViewBase
    {
    }
}
