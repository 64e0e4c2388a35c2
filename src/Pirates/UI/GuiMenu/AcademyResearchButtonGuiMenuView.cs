namespace Pirates.UI.GuiMenu
{
    /// <summary>
    /// View of the Academy research button of the building ring menu.
    /// </summary>
    public class AcademyResearchButtonGuiMenuView : GuiMenuViewBase
    {
    }
}
