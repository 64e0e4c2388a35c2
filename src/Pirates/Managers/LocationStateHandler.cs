/*
 * Turns each selected location into a game state on GameStateManager. Location kinds are tested in
 * a fixed order (constructor, offline, battle, own base), and anything left over becomes
 * ENEMY_SCOUT. Battle locations are resolved further from the role reported by their
 * LocationBattleLogic.
 */
using System;
using Context;
using Injection;
using Locations;
using Locations.Logics;
using MVC;
using Pirates.Types;
using UnityEngine;
using Managers;

namespace Pirates.Managers
{
    public class LocationStateHandler : Manager
    {
        [Inject]
        private GameStateManager _gameStateManager;
        
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private global::Net.NetConnection _netConnection;
        
        protected override void Initialize()
        {
            _locationModel.SelectLocation += SelectLocationHandler;
            // The state is INITIALIZATION until the first location is selected.
            _gameStateManager.Current = GameState.INITIALIZATION;
        }

        private void SelectLocationHandler(Location currentLocation)
        {
            // LocationInfo.type is checked for constructor and offline before Type is checked for
            // battle, so a location that matches an earlier test never reaches the later ones.
            if (currentLocation.LocationInfo.type == LocationType.Constructor)
            {
                _gameStateManager.Current = GameState.BASE_CONSTRUCTOR;
                return;
            }

            if (currentLocation.LocationInfo.type == LocationType.Offline)
            {
                _gameStateManager.Current = GameState.OFFLINE;
                return;
            }
            
            if (currentLocation.Type == LocationType.Battle)
            {
                BattleStateHandler(currentLocation);
                return;             
            }

            // Any other location owned by the player is its base; everything else falls through to
            // ENEMY_SCOUT.
            if (currentLocation.IsSelf)
            {
                _gameStateManager.Current = GameState.PLAYER_BASE;
                return;
            }

            _gameStateManager.Current = GameState.ENEMY_SCOUT;
        }

        private void BattleStateHandler(Location currentLocation)
        {
            var battleLogic = currentLocation.Get<LocationBattleLogic>();
            // Replay is checked first, so watching a replay wins over any role flags.
            if (battleLogic.IsReplay)
            {
                _gameStateManager.Current = GameState.BATTLE_REPLAY;
                return;                
            }
            // Being both attacker and defender is tested before either flag alone, or it would
            // resolve to ENEMY_BATTLE.
            if (battleLogic.IsAttacker && battleLogic.IsDefender)
            {
                _gameStateManager.Current = GameState.SELF_ATTACK;
                return;
            }
            if (battleLogic.IsAttacker)
            {
                // A tutorial fight the player attacks in maps to OFFLINE_COMPANY_BATTLE, while any
                // other attack maps to ENEMY_BATTLE.
                if(battleLogic.Type == Locations.Battle.TFightType.ftTutorial)
                    _gameStateManager.Current = GameState.OFFLINE_COMPANY_BATTLE;
                else
                _gameStateManager.Current = GameState.ENEMY_BATTLE;
                return;
            }
            
            if (battleLogic.IsDefender)
            {
                _gameStateManager.Current = GameState.BATTLE_DEFENSE;
                return;
            }
             
            // If no role matches, no state is assigned and the previous state remains.
            if (battleLogic.IsObserver)
            {
                _gameStateManager.Current = GameState.ENEMY_SCOUT;
                return;
            }
        }

        public override void Dispose()
        {
        }
    }
}
