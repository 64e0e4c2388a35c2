using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Tutorial;
using Pirates.Types;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using JsonObject = Newtonsoft.Json.Linq.JObject;

namespace Pirates.Tests.Tools
{
	/// <summary>
	/// The tutorial as the server stand-in's new player meets it (new-player.json, as `--player new-player.json` starts
	/// the server): from the first words on the map, through the march on the tutorial's enemy and its fight, to its end.
	/// </summary>
	[Collection("Engine")]
	public class NewPlayerTutorialTests
	{
		/// <summary>The game started against the server holding new-player.json instead of player.json.</summary>
		private static StartRun NewPlayer()
		{
			var run = new StartRun();
			var player = JsonObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "new-player.json")));
			lock (run.Server)
			{
				run.Server.Player.RemoveAll();
				run.Server.Player.Merge(player);
			}
			return run;
		}

		/// <summary>Taps the object the tutorial points at (the one it linked under that key), if it is there.</summary>
		private static bool TapLinked(StartRun run, UILinkKey key)
		{
			var links = run.Get<UILinkStorageManager>();
			if (!links.HasKey(key) || links.GetComponent(key) == null)
			{
				return false;
			}
			var target = links.GetComponent(key).gameObject;
			var name = target.name;
			target.name = "tutorial-target";
			try
			{
				return EngineLoop.Click("tutorial-target");
			}
			finally
			{
				target.name = name;
			}
		}

		/// <summary>The tutorial's blocker spotlights the object it linked under that key.</summary>
		private static bool Spotlit(StartRun run, UILinkKey key)
		{
			var links = run.Get<UILinkStorageManager>();
			var spot = Object.FindObjectOfType<Pirates.UI.Tutorial.PointOnTargetBehaviour>();
			return links.HasKey(key) && links.GetComponent(key) != null && spot != null && spot.Target != null
				&& spot.Target.gameObject == links.GetComponent(key).gameObject;
		}

		/// <summary>Taps (again, as a player whose tap was not yet taken) until done.</summary>
		private static bool TapUntil(StartRun run, Func<bool> tap, Func<bool> done)
		{
			return TapUntil(run, () => { tap(); }, done);
		}

		private static bool TapUntil(StartRun run, Action tap, Func<bool> done)
		{
			return run.RunUntil(() =>
			{
				if (!done())
				{
					tap();
				}
				return done();
			});
		}

		/// <summary>Taps the battle location at a logic point (squares), as a finger does.</summary>
		private static void TapBattle(global::Locations.Location location, float x, float y)
		{
			var camera = location.GetComponentInChildren<Camera>();
			Vector2 screen = camera.WorldToScreenPoint(location.Get<global::Locations.CoordinateConverter>().LogicToGameWorldPoint(new global::PointF(x, y)));
			Input.SetTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Began });
			EngineLoop.RunFrame();
			Input.SetTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Ended });
			EngineLoop.RunFrame();
			Input.SetTouches();
		}

		/// <summary>
		/// Runs frames until done with the engine's time kept to the wall clock, as the engine keeps it (example/Start too).
		/// A fight's steps follow the wall clock (TimeManager), the tutorial's 30 seconds fallback the engine's time: frames
		/// run faster than the clock would end the fight by the fallback before it is fought.
		/// </summary>
		private static bool RunInRealTime(StartRun run, Func<bool> done)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			var frames = 0;
			return run.RunUntil(() =>
			{
				var wait = (int)(frames++ * 1000 * EngineLoop.FrameTime - clock.ElapsedMilliseconds);
				if (wait > 0)
				{
					System.Threading.Thread.Sleep(wait);
				}
				return done();
			});
		}

		[Fact]
		public void ANewPlayersTutorialMarchesOnItsEnemyFightsThereAndEnds()
		{
			var errors = new List<string>();
			Application.LogCallback log = (text, stack, type) =>
			{
				// No exception on the way (the march window's units, the troops' card's scroll, the hands), and the enemy's
				// base (JSON/enemyLocationBuildings) is read.
				if (type == LogType.Exception || (text + stack).Contains("TutorialFightDataFactory"))
				{
					errors.Add(text + "\n" + stack);
				}
			};
			try
			{
				using (var run = NewPlayer())
				{
					// (Added once the run is made: its start clears the log handlers.)
					Application.logMessageReceived += log;
					Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Tutorial.TutorialCharacterInfoView>() != null));
					var tutorial = run.Get<TutorialManager>();
					var states = run.Get<GameStateManager>();

					// Steps 1 and 2: the captain's words, then the enemy's island ringed on the map, tapped.
					Assert.True(TapUntil(run, () => EngineLoop.Click("TutorialCharacterInfoView(Clone)/BtnAction/_button"), () => tutorial.StepIndex == 2));
					Assert.True(TapUntil(run, () => EngineLoop.Click("TutorialCirclesPool/_prefab(Clone)/_btnAction"), () => tutorial.StepIndex == 3));

					// Step 3: the enemy's base (not the player's own cell), the arrow at its attack button: attack, fill the march
					// with all troops, send it.
					Func<bool> arrowShown = () => EngineLoop.Find("TutorialArrowView(Clone)/_arrowOnTargetBehaviour/_arrow")?.activeInHierarchy == true;
					Assert.True(run.RunUntil(() => EngineLoop.Find("PlayerBasePopup(Clone)")?.activeInHierarchy == true && arrowShown()));
					Assert.True(TapUntil(run, () => TapLinked(run, UILinkKey.MapPlayerBaseInfoWindowView_EnemyAttackButton), () => tutorial.StepIndex == 4));
					Assert.True(TapUntil(run, () => TapLinked(run, UILinkKey.MarchCreateWindowView_FillAllCellButtonComponent), () => tutorial.StepIndex == 5));
					Assert.True(TapUntil(run, () => TapLinked(run, UILinkKey.MarchCreateWindowView_SendButtonComponent), () => tutorial.StepIndex >= 6));

					// Step 7: the march arrives and the fight on the enemy's base opens; the troops' card, which the arrow
					// points at, is picked and the pirates are landed by taps on the shore, first in the ringed place, then
					// (step 10) where the sliding hands show; the rest land by themselves.
					Assert.True(run.RunUntil(() => tutorial.StepIndex == 7 && states.Current == GameState.ENEMY_BATTLE));
					var battle = run.Get<global::Locations.LocationModel>().Current;
					Assert.True(run.RunUntil(arrowShown));
					Assert.True(TapUntil(run, () => EngineLoop.Click("_unitPrefab(Clone)/_button"), () => tutorial.StepIndex == 9));
					Assert.True(TapUntil(run, () => TapBattle(battle, 45, 26), () => EngineLoop.Find("_unitPrefab(Clone)/_total").GetComponent<UnityEngine.UI.Text>().text != "100"));
					Assert.True(run.RunUntil(() => EngineLoop.Find("TutorialHandsPool").GetComponentInChildren<Pirates.UI.Tutorial.TutorialSlideArrowView>() != null));
					Assert.True(TapUntil(run, () => TapBattle(battle, 45, 26), () => tutorial.StepIndex == 11));

					// The rest land by themselves (four squads of 1000, units 3, 5 and 2 at level 4) and the fight ends by a
					// side losing: the four defending squads of 300 (units 2, 5, 3 and 8) fall with the enemy's buildings, before
					// the tutorial's 30 seconds fallback ends it. Its report closes back to the map.
					Time.timeScale = 4;
					var fight = battle.Get<global::Locations.Logics.LocationBattleLogic>();
					Assert.True(RunInRealTime(run, () => fight.State == global::Locations.Battle.FightState.Ended
						|| run.Get<UILinkStorageManager>().HasKey(UILinkKey.TutorialReportWindowView_CloseButton)));
					Assert.Equal(global::Locations.Battle.FightState.Ended, fight.State);
					Assert.True(fight.DefenseLost);
					Assert.True(run.RunUntil(() => run.Get<UILinkStorageManager>().HasKey(UILinkKey.TutorialReportWindowView_CloseButton)));
					Time.timeScale = 1;
					// (The tutorial spotlights the close button a tick after the report is up: a player taps it then.)
					Assert.True(run.RunUntil(() => Spotlit(run, UILinkKey.TutorialReportWindowView_CloseButton)));
					Assert.True(TapUntil(run, () => TapLinked(run, UILinkKey.TutorialReportWindowView_CloseButton), () => tutorial.StepIndex >= 12));

					// Steps 12 to 30: home to the base, where what the later steps ask to be built is built already;
					// the captain's last words go at a tap, the last arrow at any key, and the tutorial is over on the server.
					Assert.True(TapUntil(run, () =>
					{
						EngineLoop.Click("TutorialCharacterInfoView(Clone)/BtnAction/_button");
						if (Spotlit(run, UILinkKey.BaseHudBottomView_BaseButton))
						{
							TapLinked(run, UILinkKey.BaseHudBottomView_BaseButton);
						}
					}, () => tutorial.StepIndex == 30));
					Assert.True(run.RunUntil(() =>
					{
						EngineLoop.Click("TutorialBlocker(Clone)/_btnBlocker");
						Input.SetKey(KeyCode.Space, true);
						return run.Requests.Contains("tutorialFinished");
					}));
					Input.SetKey(KeyCode.Space, false);
					Assert.True(run.RunUntil(() => (bool)run.Server.Player["userInfo"]["tutorialFinished"]));
					Assert.Empty(errors);
				}
			}
			finally
			{
				Application.logMessageReceived -= log;
				Input.SetKey(KeyCode.Space, false);
				Time.timeScale = 1;
			}
		}
	}
}
