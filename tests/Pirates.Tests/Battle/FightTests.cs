using System.Linq;
using Locations;
using Locations.Battle;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Types;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;
using JArray = Newtonsoft.Json.Linq.JArray;

namespace Pirates.Tests.Battle
{
	// Fights through the program's own simulation (Locations/Battle), started by the server stand-in's pushes. The
	// enemy (player.json "enemies", id 2) holds a main house and a cannon (design.json: 400 hitpoints each, the cannon
	// hits 12 a second within 72); the player's pirates (50 hitpoints, 8 damage) fight at the range of a square.
	[Collection("Engine")]
	public class FightTests
	{
		private const int EnemyId = 2;

		private static Newtonsoft.Json.Linq.JObject Landing(int count, int x, int y)
		{
			// A landing of the player's pirates (unit 1, level 1) at step 5, in the fight's sub-square coordinates.
			var action = Newtonsoft.Json.Linq.JObject.Parse("{type: 1, actionsKey: 1, step: 5, id: 1, level: 1, owner: 1, order: 0, ignore: false}");
			action["count"] = count;
			action["coords"] = Newtonsoft.Json.Linq.JObject.FromObject(new { x, y });
			return action;
		}

		private static LocationFightLogic PlayOut(StartRun run, int pirates)
		{
			Assert.True(run.ReachBase());
			var logId = run.Server.TestFight(EnemyId, new JArray(Landing(pirates, 10 * 8, 10 * 8)));
			// A fight to be tested (playType Test) is played to its end at once and answered with its hash.
			Assert.True(run.RunUntil(() => run.Server.FightHashes.ContainsKey(logId)));
			return run.Get<LocationModel>().Collection.First(l => l.Type == LocationType.Battle).Get<LocationFightLogic>();
		}

		[Fact]
		public void AFightInfoIsSimulatedToItsEnd_TenPiratesBeatTheDefenceAndLoseTwoToTheCannon()
		{
			using (var run = new StartRun())
			{
				var fight = PlayOut(run, 10);

				Assert.True(fight.DefenseLost);
				Assert.False(fight.AttackLost);
				var pirates = fight.AttackUnitsStatus.Single();
				Assert.Equal(10, pirates.TotalCount);
				Assert.Equal(8, pirates.Count);
				Assert.Equal(2, fight.DeadCount);
			}
		}

		[Fact]
		public void OnePirateAloneLosesTheFightAndTheDefenceStands()
		{
			using (var run = new StartRun())
			{
				var fight = PlayOut(run, 1);

				Assert.True(fight.AttackLost);
				Assert.False(fight.DefenseLost);
				Assert.Equal(0, fight.AttackUnitsStatus.Single().Count);
				Assert.Equal(1, fight.DeadCount);
			}
		}

		/// <summary>Taps the battle location at a logic point (squares), as a finger does.</summary>
		private static void Tap(Location location, float x, float y)
		{
			var camera = location.GetComponentInChildren<Camera>();
			Vector2 screen = camera.WorldToScreenPoint(location.Get<CoordinateConverter>().LogicToGameWorldPoint(new PointF(x, y)));
			Input.SetTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Began });
			EngineLoop.RunFrame();
			Input.SetTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Ended });
			EngineLoop.RunFrame();
			Input.SetTouches();
			EngineLoop.RunFrame();
		}

		/// <summary>
		/// The server tells of a fight the player attacks in (as a march reaching an enemy base): the client joins it,
		/// loads the enemy's base from the fight's record and shows the battle HUD with its troops; all ten pirates are
		/// landed by a tap on the shore, and the fight runs over the frames (sped up) to its end and the result window.
		/// </summary>
		private static LocationBattleLogic WinAnAttack(StartRun run)
		{
			Assert.True(run.ReachBase());
			var states = run.Get<GameStateManager>();

			// The server tells of a fight the player attacks in (as a march reaching an enemy base): the client
			// joins it, loads the enemy's base from the fight's record and shows the battle HUD with its troops.
			run.Server.StartFight(EnemyId, true);
			Assert.True(run.RunUntil(() => states.Current == GameState.ENEMY_BATTLE && EngineLoop.Find("Battle - Hud(Clone)") != null));
			Assert.Contains("joinFight", run.Requests);
			var battle = run.Get<LocationModel>().Current;
			Assert.Equal(LocationType.Battle, battle.Type);

			// Pick the pirates' card, all ten of them, and tap the shore.
			Assert.True(EngineLoop.Click("_unitPrefab(Clone)/_button"));
			EngineLoop.Find("_slider").GetComponent<UnityEngine.UI.Slider>().value = 10;
			Tap(battle, 24, 3);
			Assert.True(run.RunUntil(() => run.Requests.Contains("addAction")));

			// The fight runs over the frames (sped up), ends, is reported to the server and its result shown.
			Time.timeScale = 4;
			var battleLogic = battle.Get<LocationBattleLogic>();
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.REPORT_OF_THE_ATTACKED
				&& Object.FindObjectOfType<ReportAfterFightView>() != null));
			Time.timeScale = 1;
			Assert.True(battleLogic.IsWin);
			Assert.Contains("fightEnded", run.Requests);
			Assert.Contains("fightDeadCount", run.Requests);
			Assert.True(run.Get<global::Managers.ActiveFightsManager>().IsEmpty);
			var lost = Object.FindObjectOfType<LostUnitsView>();
			Assert.NotNull(lost);
			return battleLogic;
		}

		[Fact]
		public void AnAttackPushedByTheServerOpensTheBattle_TroopsLandedByTapWinItAndTheResultWindowShowsTheLosses()
		{
			using (var run = new StartRun())
			{
				var battleLogic = WinAnAttack(run);

				// The server took the pirates that fell from the player's troops.
				var available = run.Server.Player["location"]["units"]["owned"]["available"].First(u => (int)u["id"] == 1);
				Assert.Equal(10 - battleLogic.AttackUnitsStatus.Sum(u => u.TotalCount - u.Count), (int)available["count"]);
			}
		}

		[Fact]
		public void AnAttackOnTheBaseIsJoinedFromTheFightsButtonWatchedInDefenceToItsEndAndReported()
		{
			using (var run = new StartRun())
			{
				// The base: a main house, a sawmill and a cannon.
				var buildings = (JArray)run.Server.Player["location"]["buildings"];
				foreach (var building in buildings.Where(b => (int)b["id"] != 1 && (int)b["id"] != 2 && (int)b["id"] != 7).ToList())
				{
					building.Remove();
				}
				Assert.True(run.ReachBase());
				var states = run.Get<GameStateManager>();
				var fights = run.Get<global::Managers.ActiveFightsManager>();

				// The enemy's troops reach the base: the fight is listed, but nothing is joined by itself.
				run.Server.StartFight(EnemyId, false);
				Assert.True(run.RunUntil(() => fights.Count == 1 && fights.BaseUnderAttack && EngineLoop.Find("_fightsButton").activeSelf));
				Assert.Equal(GameState.PLAYER_BASE, states.Current);

				Assert.True(EngineLoop.Click("_fightsButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_fightButton") != null));
				Assert.True(EngineLoop.Click("_fightButton/_button"));
				Assert.True(run.RunUntil(() => states.Current == GameState.BATTLE_DEFENSE && EngineLoop.Find("BattleDefense - Hud(Clone)") != null));
				var battleLogic = run.Get<LocationModel>().Current.Get<LocationBattleLogic>();
				Assert.True(battleLogic.IsDefender);

				Time.timeScale = 8;
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.REPORT_OF_THE_ATTACKED));
				Time.timeScale = 1;
				// The enemy's ten pirates take the base, with seven of them left: the defence is lost.
				Assert.True(battleLogic.DefenseLost);
				Assert.False(battleLogic.IsWin);
				Assert.Equal(7, battleLogic.AttackUnitsStatus.Sum(u => u.Count));
				Assert.True(run.RunUntil(() => fights.IsEmpty && !fights.BaseUnderAttack));
			}
		}
			[Fact]
		public void AFightsReportInTheMailboxReplaysItFromItsActionsToTheSameEnd()
		{
			using (var run = new StartRun())
			{
				var fought = WinAnAttack(run);
				var logId = fought.LogId;
				var hash = run.Get<LocationModel>().Current.Get<LocationFightLogic>().FightHashFull;
				var states = run.Get<GameStateManager>();
				var windows = run.Get<IWindowsManager>();

				// Home from the result window; the fight's report is in the mailbox.
				EngineLoop.RunFrame();
				Assert.True(Social.Ui.Click(Object.FindObjectOfType<ReportAfterFightView>(), "_okButton"));
				Assert.True(run.RunUntil(() => states.Current == GameState.PLAYER_BASE && run.Get<PostManager>().GetReportByLogId(logId) != null));
				// The battle HUD is unloaded with the battle's state, the base HUD back.
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.BaseHudBottomView>() != null && EngineLoop.Find("Battle - Hud(Clone)") == null));
				EngineLoop.RunFrame();
				Assert.True(Social.Ui.Click(Object.FindObjectOfType<Pirates.UI.BaseHudBottomView>(), "_mailButton"));
				var id = run.Get<PostManager>().GetReportByLogId(logId).id;
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<PostWindowItemView>().Any(r => r.gameObject.activeInHierarchy && run.Get<PostManager>().Reports[r.Row].id == id)));
				var row = Object.FindObjectsOfType<PostWindowItemView>().First(r => r.gameObject.activeInHierarchy && run.Get<PostManager>().Reports[r.Row].id == id);
				Assert.True(Social.Ui.Click(row, "_button"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.REPORT_ATTACK_DEFENSE && Object.FindObjectOfType<ReportAttackDefensePVPView>() != null));

				Assert.True(EngineLoop.Click("_repeatButton"));
				Assert.True(run.RunUntil(() => states.Current == GameState.BATTLE_REPLAY && EngineLoop.Find("BattleReplay - Hud(Clone)") != null));
				Assert.Contains("getFight", run.Requests);
				var replay = run.Get<LocationModel>().Current.Get<LocationFightLogic>();
				Assert.True(replay.IsReplay);

				Time.timeScale = 8;
				Assert.True(run.RunUntil(() => replay.FightState == FightState.Ended));
				Time.timeScale = 1;
				Assert.True(replay.DefenseLost);
				Assert.Equal(hash, replay.FightHashFull);
			}
		}

		[Fact]
		public void AnAttackLeftToTheAutoFightFromTheFightsWindowIsFinishedByTheServerAndThePlayerIsBackHome()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var states = run.Get<GameStateManager>();
				var fights = run.Get<global::Managers.ActiveFightsManager>();
				run.Server.StartFight(EnemyId, true);
				Assert.True(run.RunUntil(() => states.Current == GameState.ENEMY_BATTLE && EngineLoop.Find("_fightsButton") != null && EngineLoop.Find("_fightsButton").activeInHierarchy));

				Assert.True(EngineLoop.Click("_fightsButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_autoFightButton") != null && EngineLoop.Find("_autoFightButton").activeInHierarchy));
				Assert.True(EngineLoop.Click("_autoFightButton/_button"));

				Assert.True(run.RunUntil(() => run.Requests.Contains("forceFightEnd") && fights.IsEmpty && states.Current == GameState.PLAYER_BASE));
				Assert.Contains("leaveFight", run.Requests);
				Assert.DoesNotContain(run.Get<LocationModel>().Collection, l => l.Type == LocationType.Battle);
			}
		}
	
		[Fact]
		public void TroopsTappedOntoABuildingAreNotLandedAndThePlayerIsTold()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				run.Server.StartFight(EnemyId, true);
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.ENEMY_BATTLE && EngineLoop.Find("Battle - Hud(Clone)") != null));
				var battle = run.Get<LocationModel>().Current;

				Assert.True(EngineLoop.Click("_unitPrefab(Clone)/_button"));
				// The enemy's main house stands on squares 20 to 23.
				Tap(battle, 21.5f, 21.5f);
				Assert.True(run.RunUntil(() => EngineLoop.Tree().Contains("troops_landing_error")));
				Assert.DoesNotContain("addAction", run.Requests);
				Assert.Equal(10, battle.Get<LocationBattleLogic>().Selected.Count);
			}
		}
	
		[Fact]
		public void ABattleHiddenMidFightIsRejoinedFromTheFightsWindowWhereItHasGotTo()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var states = run.Get<GameStateManager>();
				run.Server.StartFight(EnemyId, true);
				Assert.True(run.RunUntil(() => states.Current == GameState.ENEMY_BATTLE && EngineLoop.Find("Battle - Hud(Clone)") != null));
				Assert.True(EngineLoop.Click("_unitPrefab(Clone)/_button"));
				Tap(run.Get<LocationModel>().Current, 24, 3);
				Assert.True(run.RunUntil(() => run.Requests.Contains("addAction")));

				// Hide the battle: home, with the fight still going on the server and listed.
				Assert.True(EngineLoop.Click("_closeButton/_button"));
				Assert.True(run.RunUntil(() => states.Current == GameState.PLAYER_BASE && run.Requests.Contains("leaveFight")));
				Assert.Equal(1, run.Get<global::Managers.ActiveFightsManager>().Count);

				Assert.True(run.RunUntil(() => EngineLoop.Find("_fightsButton") != null && EngineLoop.Find("_fightsButton").activeInHierarchy));
				Assert.True(EngineLoop.Click("_fightsButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_fightButton") != null && EngineLoop.Find("_fightButton").activeInHierarchy));
				Assert.True(EngineLoop.Click("_fightButton/_button"));
				Assert.True(run.RunUntil(() => states.Current == GameState.ENEMY_BATTLE && run.Get<LocationModel>().Current.Type == LocationType.Battle));
				// The fight is taken up at the step it has reached, the landed troops on the field.
				var fight = run.Get<LocationModel>().Current.Get<LocationFightLogic>();
				Assert.Single(fight.AttackUnitsStatus);
				Assert.True(fight.Step > fight.StartStep);
			}
		}
	}
}
