/*
 * Keeps the game state matched to the user's role in the current battle. On each fight step and
 * each change to fight items, while a location is selected and the fight is in progress, it sets
 * the state. Replay or auto fight gives BATTLE_REPLAY, attacker gives ENEMY_BATTLE, defender gives
 * BATTLE_DEFENSE and observer gives ENEMY_SCOUT. When the network connection closes during
 * ENEMY_BATTLE, it clears the selected item and switches to OFFLINE_ENEMY_BATTLE, in which landing
 * touches are ignored.
 */
using Injection;
using Locations.Battle;
using Locations.Logics;
using Net;
using Pirates.Managers;
using Pirates.Types;
using Net;
using Pirates.Types;
using UnityEngine;
using GameState = Pirates.Types.GameState;

namespace Locations.Logics
{
    public class LocationBattleStateLogic : LocationLogic
    {
        [Inject]
        private LocationBattleLogic _battleLogic;

        [Inject]
        private LocationFightLogic _fightLogic;

        [Inject]
        private GameStateManager _stateManager;

        [Inject]
        private NetConnection _netConnection;

	    protected override void Initialize()
	    {
	        _fightLogic.FightStep += FightStepHandler;
            _fightLogic.FightItemsChanged += FightItemsChangedHandler;
            _netConnection.CLOSE += NetConnectionCloseHandler;
        }

        public override void Dispose()
        {
            _fightLogic.FightStep -= FightStepHandler;
            _fightLogic.FightItemsChanged -= FightItemsChangedHandler;
            _netConnection.CLOSE -= NetConnectionCloseHandler;
            base.Dispose();
        }

        /// <summary>
        /// Only ENEMY_BATTLE is switched. Select(null) also raises SelectedChange for listeners.
        /// </summary>
        private void NetConnectionCloseHandler()
	    {
            if (_stateManager.Current == GameState.ENEMY_BATTLE)
            {
                _battleLogic.Select(null);
                _stateManager.Current = GameState.OFFLINE_ENEMY_BATTLE;
            }
	    }

	    private void FightItemsChangedHandler(FightItemInfo fightItemInfo)
		{
			Step(_fightLogic.StartStep, _fightLogic.Step, _fightLogic.EndStep, _fightLogic.FightStarted);
		}

		private void FightStepHandler(int step)
		{
			Step(_fightLogic.StartStep, step, _fightLogic.EndStep, _fightLogic.FightStarted);
		}

        private void Step(int startStep, int step, int endStep, bool fightStarted)
        {
            if (!Location.Selected)	{ return; }
	        if (_fightLogic.FightState != FightState.IN_PROGRESS) { return; }

	        if (_battleLogic.IsReplay)
			{
				_stateManager.Current = GameState.BATTLE_REPLAY;
			}
			else if (_battleLogic.IsAttacker)
			{
				if(_battleLogic.IsAutoFight)
				{
					_stateManager.Current = GameState.BATTLE_REPLAY;
				}
				else
				{
					_stateManager.Current = GameState.ENEMY_BATTLE;
				}
			}
			else if (_battleLogic.IsDefender)
			{
				_stateManager.Current = GameState.BATTLE_DEFENSE;
			}
			else if (_battleLogic.IsObserver)
			{
				_stateManager.Current = GameState.ENEMY_SCOUT;
			}
	        // The start step counts as reached when step equals startStep, or when startStep is
	        // not -1, the fight has started and step is past it. With startStep 5, step 5 passes,
	        // and step 8 passes once the fight has started. startStep -1 with step 3 does not.
	        if( startStep == step || (startStep != -1 && fightStarted && startStep < step) ){
		        if( _stateManager.Current == GameState.ENEMY_BATTLE_SCOUT ){
			        _stateManager.Current = GameState.ENEMY_BATTLE;
		        }
		        else if( _stateManager.Current == GameState.SELF_ATTACK_SCOUT ){
			        _stateManager.Current = GameState.SELF_ATTACK;
		        }
	        }
        }
    }
}
