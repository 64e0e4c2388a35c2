/*
 * Maps each HUD mediator to its view type and prefab resource path, the state action to apply
 * outside its states, and the game states it belongs to. The resource HUD and the base top and
 * bottom HUDs use DeactiveInAnotherState and are shared by the base and map states. The map,
 * battle, defense and replay HUDs use UnloadInAnotherState and are each tied to a single state.
 */
using Context;
using MVC.HUD;
using MVC.Unity;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Mediators;
using Pirates.UI.Views;

namespace Pirates
{
    public class HUDMediatorConfiguration : HUDMediatorConfigurationBase
    {
        public HUDMediatorConfiguration()
        {
        }

        public override void Config(IContext context)
        {
            Map<ResourceHudMediator, ResourceHudView>("GUI/Prefabs/HUD/ResourceHud/Resource - Hud", StateAction.DeactiveInAnotherState, GameState.PLAYER_BASE, GameState.MAP_WORLD, GameState.MAP_ARCHIPELAGO);
            Map<BaseHudTopMediator, BaseHudTopView>("GUI/Prefabs/HUD/BaseHud/Base - HudTop", StateAction.DeactiveInAnotherState, GameState.PLAYER_BASE);
            Map<BaseHudBottomMediator, BaseHudBottomView>("GUI/Prefabs/HUD/BaseHud/Base - HudBottom", StateAction.DeactiveInAnotherState, GameState.PLAYER_BASE, GameState.MAP_WORLD, GameState.MAP_ARCHIPELAGO);
            Map<HUDMapWorldMediator, HUDMapWorldView>("GUI/Prefabs/HUD/MapHud/Map - AllArchipelagosHud", StateAction.UnloadInAnotherState, GameState.MAP_WORLD);
            Map<HUDMapArchipelagoMediator, HUDMapArchipelagoView>("GUI/Prefabs/HUD/MapHud/Map - ArchipelagoHud", StateAction.UnloadInAnotherState, GameState.MAP_ARCHIPELAGO);
            Map<HUDEnemyBattleMediator, HUDEnemyBattleView>("GUI/Prefabs/HUD/BattleHud/Battle - Hud", StateAction.UnloadInAnotherState, GameState.ENEMY_BATTLE);
            Map<HUDBattleDefenseMediator, HUDBattleDefenseView>("GUI/Prefabs/HUD/BattleHud/BattleDefense - Hud", StateAction.UnloadInAnotherState, GameState.BATTLE_DEFENSE);
            Map<HUDBattleReplayMediator, HUDBattleReplayView>("GUI/Prefabs/HUD/BattleHud/BattleReplay - Hud", StateAction.UnloadInAnotherState, GameState.BATTLE_REPLAY);
            // The active-battle HUD is the exception among the unloading HUDs: it is mapped to
            // five states, namely both enemy battle states, the player base and both map states.
            Map<HUDBattleActiveMediator, HUDBattleActiveView>("GUI/Prefabs/HUD/BattleHud/BattleActive - Hud", StateAction.UnloadInAnotherState, GameState.ENEMY_BATTLE, GameState.ENEMY_BATTLE_SCOUT, GameState.PLAYER_BASE, GameState.MAP_WORLD, GameState.MAP_ARCHIPELAGO);
        }
    }
}
