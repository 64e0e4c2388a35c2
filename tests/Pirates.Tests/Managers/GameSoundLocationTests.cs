using System.Linq;
using Locations;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Types;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Managers
{
	/// <summary>The game's sounds follow the location the player switches to.</summary>
	[Collection("Engine")]
	public class GameSoundLocationTests
	{
		[Fact]
		public void ADefenceWatchedFromTheBaseEndsWithItsBattleMusic()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["userInfo"]["settings"]["sounds"] = true;
				Assert.True(run.ReachBase());
				run.Server.StartFight(2, false);
				Assert.True(run.RunUntil(() => EngineLoop.Find("_fightsButton") != null && EngineLoop.Find("_fightsButton").activeSelf));
				Assert.True(EngineLoop.Click("_fightsButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_fightButton") != null));
				Assert.True(EngineLoop.Click("_fightButton/_button"));
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.BATTLE_DEFENSE));
				var battle = run.Get<LocationModel>().Current;
				Assert.Equal(LocationType.Battle, battle.Type);

				// The stand-in's sources play a clip until stopped: each is stopped after its frame, as a short clip ends,
				// and the clips heard are noted.
				var heard = new System.Collections.Generic.List<string>();
				Time.timeScale = 8;
				Assert.True(run.RunUntil(() =>
				{
					foreach (var source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
					{
						heard.Add(source.clip.name);
						source.Stop();
					}
					return run.Get<IWindowsManager>().CurrentWindow == WindowId.REPORT_OF_THE_ATTACKED;
				}));
				Time.timeScale = 1;
				var music = battle.Get<LocationBattleLogic>().IsWin ? "music_win" : "music_loose";
				Assert.Contains(heard, name => name.EndsWith(music));
			}
		}
	}
}
