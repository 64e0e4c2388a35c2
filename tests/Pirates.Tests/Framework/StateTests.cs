/*
 * Checks GameState matching and StateDispatcher. States compare against their groups, can be
 * looked up by numeric value, and report exit, enter and change when the current state is set.
 */
using System.Collections.Generic;
using MVC;
using Pirates.Types;
using Xunit;
using Assert = Xunit.Assert;

namespace Pirates.Tests.Framework
{
    public class StateTests
    {
        [Fact]
        public void StatesMatchTheirGroupsAndAreFoundByValue()
        {
            // Equality holds between a state and its group, so ENEMY_BATTLE equals BATTLE.
            Assert.True(GameState.ENEMY_BATTLE == GameState.BATTLE);
            Assert.True(GameState.MAP_WORLD.Is(GameState.MAP));
            // Is runs one way only: a group is not its member.
            Assert.False(GameState.MAP.Is(GameState.MAP_WORLD));
            Assert.True(GameState.PLAYER_BASE != GameState.BATTLE);
            Assert.True(GameState.MAP_ARCHIPELAGO.Any(GameState.SCOUT, GameState.MAP));
            Assert.Same(GameState.MAP_WORLD, State.GetState<GameState>(24));
            // A value with no state gives null.
            Assert.Null(State.GetState<GameState>(99));
        }

        [Fact]
        public void DispatcherReportsExitEnterAndChange()
        {
            var dispatcher = new StateDispatcher();
            var calls = new List<string>();
            dispatcher.EXIT += (previous, current, next) => calls.Add("exit " + current.Name + ">" + next.Name);
            dispatcher.ENTER += (previous, current, next) => calls.Add("enter " + current.Name);
            dispatcher.CHANGE += (previous, current) => calls.Add("change " + (previous == null ? "-" : previous.Name) + ">" + current.Name);

            dispatcher.Current = GameState.PLAYER_BASE;
            dispatcher.Current = GameState.ENEMY_BATTLE;

            // The first assignment has no current state, so only ENTER and CHANGE fire, with the
            // null previous printed as "-". The second fires EXIT, ENTER and then CHANGE.
            Assert.Equal(new[] { "enter playerBase", "change ->playerBase", "exit playerBase>enemyBattle", "enter enemyBattle", "change playerBase>enemyBattle" }, calls);
            Assert.Same(GameState.PLAYER_BASE, dispatcher.Previous);
            // Any checks the current state, enemyBattle, against the BATTLE group.
            Assert.True(dispatcher.Any(GameState.BATTLE));
        }
    }
}
