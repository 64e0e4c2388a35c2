namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Treatment button of the building ring menu.
    /// </summary>
    public class TreatmentButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
