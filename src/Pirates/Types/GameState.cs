/*
 * Declares each game state here as a shared static instance with a name, a numeric value and an
 * optional parent, all passed on to MVC.State. BATTLE, SCOUT and MAP serve as parents, and the
 * battle, scout and map variants each pass one of them in. ALL is declared with no children here.
 * The values 100 to 102 keep these group entries apart from the numbered states below.
 */
using UnityEngine;

namespace Pirates.Types
{
    [System.Serializable]
    [ExecuteInEditMode]
    public class GameState : MVC.State
    {
        /// <summary>
        /// The group entries are declared before the states that name them as parent because static
        /// fields initialize in textual order. A child declared above its parent would receive null
        /// instead.
        /// </summary>
        public static readonly GameState ALL = new GameState("all", 100);
        public static readonly GameState BATTLE = new GameState("battle", 101);
        public static readonly GameState SCOUT = new GameState("scout", 102);

        public static readonly GameState INITIALIZATION = new GameState("initialization", 0);
        public static readonly GameState PLAYER_BASE = new GameState("playerBase", 1);

        public static readonly GameState ENEMY_SCOUT = new GameState("enemyScout", 2);
        public static readonly GameState ENEMY_BATTLE_SCOUT = new GameState("enemyBattle_scout", 3, SCOUT);
        public static readonly GameState ENEMY_BATTLE = new GameState("enemyBattle", 4, BATTLE);

        public static readonly GameState BATTLE_DEFENSE = new GameState("battleDefense", 5, BATTLE);
        public static readonly GameState BATTLE_REPLAY = new GameState("battleReplay", 6, BATTLE);
        public static readonly GameState BATTLE_DEFENSE_SCOUT = new GameState("battleDefenseScout", 7, SCOUT);

        public static readonly GameState BASE_CONSTRUCTOR = new GameState("baseConstructor", 8);

        public static readonly GameState SELF_ATTACK = new GameState("selfAttack", 12, BATTLE);
        public static readonly GameState SELF_ATTACK_SCOUT = new GameState("selfAttackScout", 13, SCOUT);

        public static readonly GameState OFFLINE = new GameState("offline", 17);
        public static readonly GameState OFFLINE_COMPANY_BATTLE = new GameState("offlineCompanyBattle", 18, BATTLE);
        public static readonly GameState OFFLINE_COMPANY_SCOUT = new GameState("offlineCompanyScout", 19, SCOUT);
        public static readonly GameState OFFLINE_ENEMY_BATTLE_SCOUT = new GameState("offlineEnemyBattle_scout", 20, SCOUT);
        public static readonly GameState OFFLINE_ENEMY_BATTLE = new GameState("offlineEnemyBattle", 21, BATTLE);

        public static readonly GameState MAP = new GameState("map", 23);
        public static readonly GameState MAP_WORLD = new GameState("mapWorld", 24, MAP);
        public static readonly GameState MAP_ARCHIPELAGO = new GameState("mapArchipelago", 25, MAP);

        /// <summary>
        /// The parent defaults to null, which gives a top-level state, and all three arguments go
        /// straight to the MVC.State constructor.
        /// </summary>
        public GameState(string name, int value, GameState parent = null) : base(name, value, parent)
        {
        }
    }
}
