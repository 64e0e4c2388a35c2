using MVC.Mediator;

namespace MVC.HUD
{
    /// <summary>
    /// A mediator of a HUD view, shown by game state through HUDMediatorManager.
    /// </summary>
    public interface IHUDMediator<T> : IMediator<T>
    {
    }
}
