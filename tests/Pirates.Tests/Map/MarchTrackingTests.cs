/*
 * Follows marches on the world map through the marches, enemy marches and garrison lists, all
 * shown in the POOL_MARCH_GARRISON window. Each test starts or receives a march through the server
 * and opens the list from its HUD button. It then acts on a row and checks the server's player
 * document and the march managers' state. PoolCount sums the count of every entry in the server's
 * inPool unit list, so it measures the troops at home as the server sees them.
 */
using System.Linq;
using Map;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	[Collection("Engine")]
	public class MarchTrackingTests
	{
		private static int PoolCount(StartRun run)
		{
			// Reads the server's copy, so the total changes only once the server has handled a
			// request.
			return run.Server.Player["location"]["units"]["owned"]["inPool"].Sum(u => (int)u["count"]);
		}

		[Fact]
		public void AMarchIsListedUnderTheMapsMarchesButtonAndRecalledWithTheRecallItItComesHome()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				run.TapCell(353, 697);
				Assert.True(run.WaitWindow(WindowId.MAP_DEPOSIT_INFO));
				// The march starts from the deposit popup's grab button, with all troop cells
				// filled.
				Assert.True(run.Click("_grabButton/_button"));
				Assert.True(run.WaitWindow(WindowId.MARCH_CREATE));
				Assert.True(run.Click("_fillAllCellButton/_button"));
				Assert.True(run.Click("_sendButton/_button"));
				Assert.True(run.WaitWindow(WindowId.MAP_DEPOSIT_INFO));
				Assert.True(run.Click("InfoAboutDepositPopup(Clone)/_closeButton"));
				Assert.True(run.WaitWindow(WindowId.UNDEFINED));

				Assert.True(run.Click("_marchesButton/_button"));
				Assert.True(run.WaitWindow(WindowId.POOL_MARCH_GARRISON));
				Assert.True(run.RunUntil(() => EngineLoop.Find("marchItem(Clone)") != null));
				// Three troops stay home while the march is out; after the recall the pool is back
				// to 18, so the march took 15.
				Assert.Equal(3, PoolCount(run));

				Assert.True(run.Click("marchItem(Clone)/btnCancel"));
				// Confirms the recall. Afterwards the server's count of item 120 must reach zero.
				Assert.True(run.Click("btnApply"));
				Assert.True(run.WaitRequest("mapRemoveMarch"));
				Assert.True(run.RunUntil(() => PoolCount(run) == 18));
				// The user's march with id 1 leaves the march manager once the server's removal
				// has been handled.
				Assert.True(run.RunUntil(() => run.Get<MapMarchManager>().User.Get(1) == null));
				Assert.Equal(0, (int)run.Server.Player["location"]["items"].Single(i => (int)i["id"] == 120)["count"]);
				// With no march left, the marches button hides itself.
				Assert.True(run.RunUntil(() => !EngineLoop.Find("_marchesButton").activeSelf));
			}
		}
	
		[Fact]
		public void AnIncomingAttackShowsTheEnemyMarchesButtonOnTheMapAndTheRedFrameOnTheBaseWithItsDetailsFromTheButton()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				// No enemy march yet: the enemy marches button shows neither on the map nor on the base.
				Assert.False(EngineLoop.Find("Map - ArchipelagoHud(Clone)/_enemyMarchesButton").activeSelf);
				Assert.False(EngineLoop.Find("Base - HudTop(Clone)/_enemyMarchesButton").activeSelf);
				// The server raises an enemy attack carrying one troop entry: five units of id 1
				// at level 1.
				run.Server.EnemyAttack(2, Newtonsoft.Json.Linq.JArray.Parse("[{\"id\": 1, \"level\": 1, \"count\": 5}]"));
				// The map's HUD shows it with its count; back on the base, it opens the march's details.
				Assert.True(run.RunUntil(() => EngineLoop.Find("Map - ArchipelagoHud(Clone)/_enemyMarchesButton").activeSelf
					&& MapRun.TextOf("_enemyMarchesNotificationText") == "1"));
				// Leaving the map goes back to the base, where the attack shows as a frame.
				Assert.True(run.Click("_exitButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("BattleAttack - Frame(Clone)") != null && EngineLoop.Find("BattleAttack - Frame(Clone)").activeInHierarchy));
				Assert.Equal(1, run.Get<MapUserMarchManager>().EnemyMarches.GetEnemyMarchesCount());

				Assert.True(run.Click("_enemyMarchesButton/_button"));
				Assert.True(run.WaitWindow(WindowId.POOL_MARCH_GARRISON));
				Assert.True(run.Click("enemyMarchItem(Clone)/btnEnemyDetails"));
				Assert.True(run.WaitWindow(WindowId.ENEMY_MARCH_DETAIL));
				// The details name the target cell 360, 700, the player's base cell that the world
				// map tests find there.
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "x:360, y:700")));
			}
		}

		[Fact]
		public void AReinforcementStandingAtTheRivalsBaseIsListedAsAGarrisonAndRecalledAfterTheConfirmation()
		{
			using (var run = new StartRun())
			{
				// A short time per cell lets the reinforcement arrive within a few frames.
				run.Server.MarchSecondsPerCell = 0.1;
				run.OpenMap();
				run.SendMarch(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_clanReinforcementButton");
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().Garrisons.HasGarrison));
				// Closing every window clears the map so the HUD's garrison button can be clicked.
				run.Get<IWindowsManager>().CloseAll();
				Assert.True(run.Click("_garnisonButton/_button"));
				Assert.True(run.WaitWindow(WindowId.POOL_MARCH_GARRISON));

				Assert.True(run.Click("garrisonItem(Clone)/btnRevoke"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.ConfirmationWindowView>() != null));
				Assert.True(run.Click("_confirmationButton"));
				Assert.True(run.WaitRequest("mapRemoveMarch"));
				// All 18 troops are back in the pool once the server has handled the recall.
				Assert.True(run.RunUntil(() => PoolCount(run) == 18));
				Assert.True(run.RunUntil(() => !run.Get<MapUserMarchManager>().Garrisons.HasGarrison));
			}
		}
}
}
