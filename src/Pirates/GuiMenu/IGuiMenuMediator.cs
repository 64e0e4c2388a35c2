using MVC.Mediator;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// A mediator of a button of the building ring menu, placed by GuiMenuPrefabProvider.
    /// </summary>
    public interface IGuiMenuMediator<T> : IMediator<T>
    {
    }
}
