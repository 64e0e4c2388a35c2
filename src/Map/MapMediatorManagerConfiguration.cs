/*
 * Registers the archipelago and world map screens. Each mediator and view pair is tied to a name
 * and a game state.
 */
using MVC.Configurations;
using Context;
using Pirates.Types;

namespace Map
{
    public class MapMediatorManagerConfiguration : MapMediatorManagerConfigurationBase
    {
        public override void Config(IContext context)
        {
            Map<MapArchipelagoMediator, MapArchipelagoView>("MapArchipelago", GameState.MAP_ARCHIPELAGO);
            Map<MapWorldMediator, MapWorldView>("MapWorld", GameState.MAP_WORLD);
        }
    }
}
