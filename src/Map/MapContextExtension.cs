/*
 * Installs the map mediator configuration, the MapMediatorManager type, and MapViewManager linked
 * to IPoolContainer into the context it extends.
 */
using Context;
using MVC.Mediator;
using Utilities;

namespace Map
{
    public class MapContextExtension : IExtension
    {
        public void Extend(IContext context)
        {
            context.Install(new MapMediatorManagerConfiguration());
            context.Install(typeof(MapMediatorManager));
            context.Install(typeof(MapViewManager), new Link<MapViewManager, IPoolContainer>());
        }
    }
}
