using MVC.Mediator;

namespace Map
{
    /// <summary>
    /// A mediator of a map view (the archipelago, the world) that the map's mediator manager loads
    /// with its prefab in the map's states.
    /// </summary>
    public interface IMapMediator<T> : IMediator<T>
    {
    }
}
