/*
 * Drives the academy's research windows by clicks and checks card levels in both the game and the
 * server, the bonus texts shown, and the wood (item 3) a research takes. OpenTree places the
 * academy (building 9), reaches the base, and opens one branch's tree. OpenMiningCard goes on to
 * card 1, whose first level costs 100 wood and gives a 5% bonus. ServerCardLevel reads the level
 * the server holds, so a test can wait for both sides to agree.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Troops
{
	[Collection("Engine")]
	public class ResearchTests
	{
		/// <summary>
		/// Reads under the server's lock because the server's threads change Player. A card missing
		/// from the list counts as level 0, the level before any research.
		/// </summary>
		private static int ServerCardLevel(StartRun run, int id)
		{
			lock (run.Server)
			{
				var card = run.Server.Player["location"]["cards"].FirstOrDefault(c => (int)c["id"] == id);
				return card == null ? 0 : (int)card["level"];
			}
		}

		/// <summary>Taps the academy and opens the research tree of the branch whose button is named, as the player does.</summary>
		private static void OpenTree(StartRun run, string branchButton)
		{
			run.AddBuilding(9, 8, 14);
			Assert.True(run.ReachBase());
			Assert.True(run.TapAndChoose(9, "AcademyResearchesButton"));
			Assert.True(run.WaitFor<ResearchWindowView>());
			EngineLoop.RunFrames(2);
			Assert.True(EngineLoop.Click(branchButton));
			Assert.True(run.WaitFor<ResearchTreeWindowView>());
			EngineLoop.RunFrames(2);
		}

		/// <summary>Opens the economy branch's tree and its mining card.</summary>
		private static void OpenMiningCard(StartRun run)
		{
			OpenTree(run, "_prefab(Clone)/_button");
			Assert.True(EngineLoop.Click("_researchItemPrefab(Clone)/_button"));
			Assert.True(run.WaitFor<BonusUpgradeView>());
			EngineLoop.RunFrames(2);
		}

		[Fact]
		public void AResearchStartedInTheAcademysTreeShowsItsBonusWhenDone()
		{
			using (var run = new StartRun())
			{
				// Card 1's first level takes one second, so the research ends well inside
				// RunUntil's 20 seconds.
				run.SetTime("Card", "ChangeLevel", 1, 1);
				OpenMiningCard(run);
				Assert.Equal("0", Map.MapRun.TextOf("_bonusPercentCurrentValueText"));
				Assert.Equal("+ 5%", Map.MapRun.TextOf("_bonusPercentNextValueText"));

				Assert.True(EngineLoop.Click("7.BonusUpgradeWindow(Clone)/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("researchStart")));
				// The level must reach 1 in both the game's CardManager and the server's data
				// before the bonus texts are read.
				Assert.True(run.RunUntil(() => run.Get<CardManager>().GetLevelById(1) == 1 && ServerCardLevel(run, 1) == 1));
				EngineLoop.RunFrames(2);
				Assert.Equal("5%", Map.MapRun.TextOf("_bonusPercentCurrentValueText"));
				// Level 1 takes 100 of the 1000 wood.
				Assert.Equal(1000 - 100, run.Server.ItemCount(3));
			}
		}

		[Fact]
		public void ASpeedUpBringsTheResearchIntoItsFreeMinutesAndItIsFinishedAtOnce()
		{
			using (var run = new StartRun())
			{
				// With ten minutes to run, the research is still going when the speed-up item 101,
				// added below, is applied.
				run.SetTime("Card", "ChangeLevel", 1, 600);
				((Newtonsoft.Json.Linq.JArray)run.Server.Player["location"]["items"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\": 101, \"level\": 1, \"count\": 1}"));
				OpenMiningCard(run);
				Assert.True(EngineLoop.Click("7.BonusUpgradeWindow(Clone)/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("researchStart")));

				// Retried each frame until the click lands, since the accelerate button may not
				// yet be present or active right after researchStart.
				Assert.True(run.RunUntil(() => EngineLoop.Click("7.BonusUpgradeWindow(Clone)/_accelerateButton")));
				Assert.True(run.WaitFor<BuyAndUseObjectItemView>());
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton"));
				// Applying the single item 101 sends accelerationProcess and leaves the server
				// with none.
				Assert.True(run.RunUntil(() => run.Requests.Contains("accelerationProcess") && run.Server.ItemCount(101) == 0));

				Assert.True(EngineLoop.Click("13.BuyUseObjectWindow(Clone)/_backButton"));
				Assert.True(run.WaitFor<BonusUpgradeView>());
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("7.BonusUpgradeWindow(Clone)/_accelerateButton"));
				// This second tap on accelerate sends actionFinish, which ends the research
				// without waiting out its remaining time.
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionFinish")));
				Assert.True(run.RunUntil(() => run.Get<CardManager>().GetLevelById(1) == 1 && ServerCardLevel(run, 1) == 1));
				EngineLoop.RunFrames(2);
				Assert.Equal("5%", Map.MapRun.TextOf("_bonusPercentCurrentValueText"));
			}
		}

		[Fact]
		public void AResearchStillRunningCountsDownInItsTreeAfterAnotherOneIsDone()
		{
			using (var run = new StartRun())
			{
				// Two researches run at sign-in: the mining card's ends in a moment, the defense card's in ten minutes.
				foreach (var research in new[] { new { id = 1, seconds = 2 }, new { id = 2, seconds = 600 } })
				{
					((Newtonsoft.Json.Linq.JArray)run.Server.Player["location"]["actions"]).Add(Newtonsoft.Json.Linq.JObject.FromObject(new
					{
						objectType = "Card", actionType = "ChangeLevel", objectId = research.id, param = 1, remainingTime = research.seconds, isMain = true, active = true,
					}));
				}
				// Opens a branch other than the economy one OpenMiningCard uses. Its tree shows a
				// progress text while a research of its own runs.
				OpenTree(run, "_prefab(Clone)#2/_button");
				Assert.True(run.RunUntil(() => Map.MapRun.TextOf("_researchProgressSliderText") != ""));

				Assert.True(run.RunUntil(() => run.Get<CardManager>().GetLevelById(1) == 1));
				// The countdown is taken after the two-second research ends. It must still change
				// afterwards, showing the other research's timer kept running.
				var left = Map.MapRun.TextOf("_researchProgressSliderText");
				Assert.True(run.RunUntil(() => Map.MapRun.TextOf("_researchProgressSliderText") != left));
			}
		}

		[Fact]
		public void WithTooLittleWoodTheResearchIsNotAskedForAndTheWoodIsOfferedInstead()
		{
			using (var run = new StartRun())
			{
				// Fifty wood is half the 100 that the mining card's first level needs.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 3)["count"] = 50;
				OpenMiningCard(run);
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("7.BonusUpgradeWindow(Clone)/_upgradeButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				// Frames are run so that a researchStart would have time to reach the server if
				// the game had sent one.
				EngineLoop.RunFrames(5);
				Assert.DoesNotContain("researchStart", run.Requests);
				Assert.Equal(0, run.Get<CardManager>().GetLevelById(1));
				// The wood stays at 50, because nothing is taken when no request is sent.
				Assert.Equal(50, run.Get<ItemManager>().UserStorage.GetItemValue(3));
			}
		}
	}
}
