/*
 * Checks that marches sent from map popups reach the server, take troops out of the pool and show
 * up on the map. Each test builds a fresh StartRun and clicks through map cells and popup buttons.
 * It then runs frames until the client's march manager, the server's player JSON or the visible UI
 * reaches the expected state. Requests are caught through the server's REQUEST event or read from
 * run.Requests, so a test checks both what was sent and what was not. Server data is edited before
 * the map opens, and each run is disposed when its using block ends.
 */
using System.Collections.Concurrent;
using System.Linq;
using Map;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	/// <summary>
	/// Sharing the xUnit "Engine" collection keeps these tests from running in parallel with the
	/// other classes in it. They look up scene objects by name and type across the whole engine, so
	/// runs side by side would see each other's objects.
	/// </summary>
	[Collection("Engine")]
	public class MarchTests
	{
		/// <summary>
		/// One case per popup button: the tapped cell, the popup it opens, the button clicked, the
		/// request name that must reach the server and the march type the client must then hold.
		/// </summary>
		[Theory]
		[InlineData(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_enemyAttackButton", "mapAddFightMarch", MarchType.Fight)]
		[InlineData(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_enemySpyButton", "mapAddScoutingMarch", MarchType.Scouting)]
		[InlineData(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_clanReinforcementButton", "mapAddReinforcementMarch", MarchType.DefenceUnits)]
		[InlineData(353, 697, WindowId.MAP_DEPOSIT_INFO, "_grabButton", "mapAddDepositMarch", MarchType.Deposit)]
		public void AMarchSentFromATappedCellsPopupTakesTheTroopsAndShowsOnTheMap(int x, int y, WindowId popup, string button, string request, MarchType type)
		{
			using (var run = new StartRun())
			{
				var sent = new ConcurrentQueue<JToken>();
				// Only args of the case's own request name are queued, so the first queued item is
				// the march request even if other requests pass the server.
				run.Server.REQUEST += (name, args) => { if (name == request) sent.Enqueue(args); };
				run.OpenMap();
				run.SendMarch(x, y, popup, button);

				// Waiting for the client to hold a march first means the request has been sent by
				// the time the queue is peeked.
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().Marches.HasMarches));
				JToken args;
				Assert.True(sent.TryPeek(out args));
				// The troops sent are the sum of the counts of every item in the request. For
				// example, items of 10 and 5 give 15, and the check below then expects 18 - 15 = 3
				// left in the server's pool.
				var sentCount = args["items"].Sum(u => (int)u["count"]);
				Assert.True(sentCount > 0);
				// Only the x coordinate is compared with the tapped cell.
				Assert.Equal(x, (int)args["coords"]["x"]);
				// Single fails the test if the client holds no march or more than one.
				var march = run.Get<MapUserMarchManager>().Marches.GetAllMarches().Single();
				Assert.Equal(type, march.Type);
				// The assertion takes the pool to start at 18 units in all, so whatever was sent
				// must be gone from the server's pool.
				Assert.Equal(18 - sentCount, run.Server.Player["location"]["units"]["owned"]["inPool"].Sum(u => (int)u["count"]));
				// The marches button has to become active in the hierarchy as well, so the new
				// march shows on the map UI.
				Assert.True(run.RunUntil(() => EngineLoop.Find("_marchesButton").activeSelf));
			}
		}

		[Fact]
		public void AMarchWithoutTroopsIsNotSentAndWithNoTroopsAtAllTheNoTroopsWindowOpens()
		{
			// The first run clicks send with no troops chosen: an error text must appear and no
			// fight request may be sent.
			using (var run = new StartRun())
			{
				run.OpenMap();
				run.OpenMarchWindow(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_enemyAttackButton");
				Assert.True(run.Click("_sendButton/_button"));
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "err_march_send")));
				Assert.DoesNotContain("mapAddFightMarch", run.Requests);
			}

			// The second run is a separate StartRun whose pool counts are all zeroed in the server
			// JSON before the map opens.
			using (var run = new StartRun())
			{
				// The tokens are changed in place, so the server's player data itself ends up with
				// no troops in the pool.
				foreach (var unit in run.Server.Player["location"]["units"]["owned"]["inPool"])
				{
					unit["count"] = 0;
				}
				run.OpenMap();
				run.TapCell(360, 700);
				Assert.True(run.WaitWindow(WindowId.MAP_PLAYER_BASE_INFO));
				Assert.True(run.Click("_enemyAttackButton/_button"));
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "no_availlable_troops")));
				// The attack button must show the no-troops text instead of opening the march
				// creation window.
				Assert.NotEqual(WindowId.MARCH_CREATE, run.Get<IWindowsManager>().CurrentWindow);
			}
		}
	
		[Fact]
		public void AnAttackMarchReachingTheRivalsBaseStartsTheFightAndSailsHome()
		{
			using (var run = new StartRun())
			{
				// A short time per cell lets the march reach the rival, fight and come back within
				// the wait.
				run.Server.MarchSecondsPerCell = 0.1;
				run.OpenMap();
				run.SendMarch(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_enemyAttackButton");
				Assert.True(run.WaitRequest("joinFight"));
				// The pool summing back to 18 shows that the troops returned after the fight.
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["units"]["owned"]["inPool"].Sum(u => (int)u["count"]) == 18));
			}
		}

		[Fact]
		public void AMonsterIsHuntedByTheHeroForItsEnergy()
		{
			using (var run = new StartRun())
			{
				// The hero starts with 30 energy. The checks below expect 20 after the hunt is
				// sent, so this hunt costs 10.
				run.GiveHero(30);
				run.OpenMap();
				run.TapCell(348, 698);
				Assert.True(run.WaitWindow(WindowId.MAP_NPC_INFO));
				Assert.True(run.Click("_attackButton/_button"));
				Assert.True(run.WaitRequest("mapAddNPCMarch"));
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().Marches.HasMarches));
				Assert.Equal(MarchType.Npc, run.Get<MapUserMarchManager>().Marches.GetAllMarches().Single().Type);
				// The server's energy is read at once, but the client's is awaited, as it changes
				// only once the client hears of it.
				Assert.Equal(20, (int)run.Server.Player["location"]["heroInfo"]["energy"]);
				Assert.True(run.RunUntil(() => run.Get<HeroManager>().Energy == 20));
			}
		}

		[Fact]
		public void TheHeroLeftOutOfAMarchStaysOutWhenTheOtherHerosHuntComesHome()
		{
			using (var run = new StartRun())
			{
				// The hero's clone (item 164) is active: a second hero stays at home while the first hunts; the marquee sends
				// two marches.
				run.GiveHero(30);
				// Index 1 is the second entry of building 6's levels, whose param is set to 2.
				run.Server.Design["initialization"]["buildings"].Single(b => (int)b["id"] == 6)["levels"][1]["param"] = 2;
				// DeepClone gives an independent copy, so setting its id to 164 leaves item 203 in
				// the design as it was.
				var clone = run.Server.Design["initialization"]["items"].Single(i => (int)i["id"] == 203).DeepClone();
				clone["id"] = 164;
				((JArray)run.Server.Design["initialization"]["items"]).Add(clone);
				((JArray)run.Server.Player["location"]["activeItems"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{id: 164, level: 1, totalTime: 3600}"));
				((JArray)run.Server.Player["location"]["actions"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{objectType: 'Item', actionType: 'Lifetime', objectId: 164, param: 1, remainingTime: 3600, isMain: true, active: true}"));
				// A slow pace of 1.5 s per cell keeps the hunt out at sea while the second march
				// window is opened and changed.
				run.Server.MarchSecondsPerCell = 1.5;
				run.OpenMap();
				run.TapCell(348, 698);
				Assert.True(run.WaitWindow(WindowId.MAP_NPC_INFO));
				Assert.True(run.Click("_attackButton/_button"));
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().HeroUsed == 1));

				run.OpenMarchWindow(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_enemyAttackButton");
				var factory = run.Get<MapUserMarchFactoryManager>().Factory;
				// The factory may set its hero flag a few frames after the window opens, so the
				// test waits for it before clicking the toggle off.
				Assert.True(run.RunUntil(() => factory.Hero));
				Assert.True(run.Click("_heroToggle"));
				Assert.False(factory.Hero);
				Assert.Equal(1, run.Get<MapUserMarchManager>().HeroUsed);

				// The hunt comes home: the hero manager tells of it, and the choice stands.
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().HeroUsed == 0));
				// Two more frames give any refresh triggered by the hero's return time to run
				// before the choice is checked again.
				EngineLoop.RunFrames(2);
				Assert.False(factory.Hero);
				Assert.False(EngineLoop.Find("_heroToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
			}
		}

		[Fact]
		public void ASlotRowsAddAndRemoveButtonsRaiseAndLowerItsCountAndARedrawnRowsSliderKeepsTheCount()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				run.OpenMarchWindow(360, 700, WindowId.MAP_PLAYER_BASE_INFO, "_enemyAttackButton");
				// The row is found by path, and each add click raises its count by one, as the "2"
				// and "1" checks show.
				Assert.True(run.Click("_placeholderPrefab(Clone)#1/_addButton"));
				Assert.True(run.Click("_placeholderPrefab(Clone)#1/_addButton"));
				Assert.Equal("2", MapRun.TextOf("_placeholderPrefab(Clone)#1/_count"));
				Assert.True(run.Click("_placeholderPrefab(Clone)#1/_removeButton"));
				Assert.Equal("1", MapRun.TextOf("_placeholderPrefab(Clone)#1/_count"));

				// The first slot (10 units) is filled, then two more come home: the rows are drawn again from the pool, the
				// first slot's on the row that last showed the second slot (5 units).
				Assert.True(run.Click("_fillAllCellButton/_button"));
				// After fill-all the server's unit 1 pool count is set to 12 and pushed as a
				// "units" update, which makes the client redraw the rows.
				run.Server.Player["location"]["units"]["owned"]["inPool"].Single(u => (int)u["id"] == 1)["count"] = 12;
				run.Server.Push("units", run.Server.Player["location"]["units"]);
				Assert.True(run.RunUntil(() => MapRun.TextOf("_placeholderPrefab(Clone)#1/_maxValue") == "12"));
				// The row's maximum follows the new pool of 12, while its count and slider keep
				// the 10 that were filled.
				Assert.Equal("10", MapRun.TextOf("_placeholderPrefab(Clone)#1/_count"));
				Assert.Equal(10, EngineLoop.Find("_placeholderPrefab(Clone)#1/_slider").GetComponent<UnityEngine.UI.Slider>().value);
			}
		}

		[Fact]
		public void AHuntWithoutTheHerosEnergyForItOpensTheNotEnoughEnergyWindowAndSendsNothing()
		{
			using (var run = new StartRun())
			{
				// With only 5 energy, below the 10 that the hunt test above spends, the attack
				// must open the not-enough-energy window.
				run.GiveHero(5);
				run.OpenMap();
				run.TapCell(348, 698);
				Assert.True(run.WaitWindow(WindowId.MAP_NPC_INFO));
				Assert.True(run.Click("_attackButton/_button"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.MapNotEnoughEnergyWindowView>() != null));
				// No NPC march request may reach the server when the energy check fails.
				Assert.DoesNotContain("mapAddNPCMarch", run.Requests);
			}
		}
}
}
