namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Statistic button of the building ring menu.
    /// </summary>
    public class StatisticButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
