/*
 * Registers the map feature's services with the context when the extension is applied. A first
 * Install call takes two classes. A second call installs the remaining map managers, listeners and
 * helpers, most of them as ready instances.
 */
using Context;


namespace Map
{
    public class MapExtension : IExtension
    {
        public void Extend(IContext context)
        {
            context.Install(typeof(MapManager), typeof(MapConfiguration));
            // This call mixes constructed instances with Type objects such as MapGridManager. It
            // wraps the linear path finder in a Link paired with the IMapPathFinder type instead
            // of passing it alone.
            context.Install(
                new MapConverter(),
                new BaseInFireManager(),
                typeof(MapGridManager),
                new global::Net.MapNetListener(),
                new MapServerRequest(),
                new MapFavoriteManager(),
                new Link(new MapLinearPathFinder(), typeof(IMapPathFinder)),
                new MapWorldManager(),
                new MapArchipelagoManager(),
                new MapUserManager(),
                new MapMarchManager(),
                new MapEnergyManager(),
                new MapHeroManager(),
                new MapNpcSerialAttackManager(),
                new MapUserMarchManager(),
                new MapLocationManager(),
                new MapStormManager(),
                new MapUserMarchFactoryManager(),
                new MapUserResourceManager(),
                new MapNavigatorManager(),
                new MapUserNpcManager(),
                new MapUserDepositManager(),
                new MapUserDepositGarrisonManager(),
                new MapUserProvider(),
                new MapActiveMarchesManager(),
                new MapMoveBaseManager()
            );
        }
    }
}
