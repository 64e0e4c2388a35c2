namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Reinforcement button of the building ring menu.
    /// </summary>
    public class ReinforcementButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
