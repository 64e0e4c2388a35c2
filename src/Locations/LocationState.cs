/*
 * Defines the location states as a fixed set of static instances. Each one copies the name and
 * value of a game state and takes that game state as its parent.
 */
using MVC;
using Pirates.Types;

namespace Locations
{
    public class LocationState : State
    {
        public LocationState(string name, int value, State parent = null) : base(name, value, parent)
        {
        }
        
        public static readonly LocationState PLAYER_BASE = new LocationState(GameState.PLAYER_BASE.Name, GameState.PLAYER_BASE.Value, GameState.PLAYER_BASE);
        public static readonly LocationState ENEMY_SCOUT = new LocationState(GameState.ENEMY_SCOUT.Name, GameState.ENEMY_SCOUT.Value, GameState.ENEMY_SCOUT);
        public static readonly LocationState BATTLE = new LocationState(GameState.BATTLE.Name, GameState.BATTLE.Value, GameState.BATTLE);
        /// <summary>
        /// The constructor state mirrors the base-constructor game state, so its name comes from
        /// that game state.
        /// </summary>
        public static readonly LocationState CONSTRUCTOR = new LocationState(GameState.BASE_CONSTRUCTOR.Name, GameState.BASE_CONSTRUCTOR.Value, GameState.BASE_CONSTRUCTOR);
        public static readonly LocationState OFFLINE = new LocationState(GameState.OFFLINE.Name, GameState.OFFLINE.Value, GameState.OFFLINE);
        public static readonly LocationState ALL = new LocationState(GameState.ALL.Name, GameState.ALL.Value, GameState.ALL);
    }
}
