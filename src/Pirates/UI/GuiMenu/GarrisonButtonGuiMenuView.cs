namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Garrison button of the building ring menu.
    /// </summary>
    public class GarrisonButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
