/*
 * Covers timed quests. One test runs a quest from its window through to a taken reward, checking
 * both the client's and the server's count of item 6. The other shows that starting a second quest
 * while one runs is refused locally and sends no second timeQuestStart.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class QuestTests
	{
		private const string Item = "_usualQuestsView/_container/QuestItem(Clone)/";

		[Fact]
		public void ATimedQuestIsStartedFromItsWindowAndItsRewardTakenWhenItEnds()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				// Item 6 is read after sign-in, so the assertions below see only the quest's 100.
				var gold = run.Get<ItemManager>().UserStorage.GetItemValue(6, 1);

				Assert.True(EngineLoop.Click("_taskButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find(Item + "_performButton") != null));
				ShopRun.Settle(run, 100);
				Assert.True(EngineLoop.Click(Item + "_performButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("timeQuestStart")));

				Assert.True(run.RunUntil(() => EngineLoop.Find(Item + "_rewardButton") != null && EngineLoop.Find(Item + "_rewardButton").activeInHierarchy));
				Assert.True(EngineLoop.Click(Item + "_rewardButton"));

				Assert.True(run.RunUntil(() => run.Requests.Contains("timeQuestTakeRewards")));
				Assert.Equal(gold + 100, run.Get<ItemManager>().UserStorage.GetItemValue(6, 1));
				// A quest whose reward has been taken leaves the manager's collection.
				Assert.Null(run.Get<QuestManager>().GetQuest(1));
				// The server's location items list the count of item 6, which has to catch up with
				// the client's gold + 100.
				Assert.True(run.RunUntil(() => gold + 100 == (int)run.Server.Player["location"]["items"].First(item => (int)item["id"] == 6)["count"]));
			}
		}

		[Fact]
		public void OnlyOneQuestOfATypeRunsAtATime()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["timeQuests"]["quests"] = Newtonsoft.Json.Linq.JArray.Parse(
					"[{\"id\": 2, \"level\": 1, \"remainingTime\": -1, \"items\": []}, {\"id\": 1, \"level\": 1, \"remainingTime\": -1, \"items\": []}]");
				Assert.True(run.ReachBase());
				var quests = run.Get<QuestManager>();

				// The two starts are called back to back, with no frames in between.
				quests.StartQuest(2);
				quests.StartQuest(1);

				Assert.True(quests.GetQuest(2).RemainingTime > 0);
				// The second start is refused: quest 1 keeps its not-started remainingTime of -1.
				Assert.Equal(-1, quests.GetQuest(1).RemainingTime);
				Assert.True(run.RunUntil(() => run.Requests.Contains("timeQuestStart")));
				// Waits 200 ms so that a late second request would have been recorded before the
				// single-request check.
				ShopRun.Settle(run, 200);
				Assert.Single(run.Requests.Where(request => request == "timeQuestStart"));
			}
		}
	}
}
