namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Train button of the building ring menu.
    /// </summary>
    public class UnitTrainButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
