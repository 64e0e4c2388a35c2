/*
 * Starts the minute-long quest, waits for the server's quest list to replace the local copy, then
 * uses its speed-up button. The speed-up item is not owned, so the test buys item 101 from the
 * buy-and-use window for gems and uses it at once. The quest ends, its reward of 100 of item 4 is
 * taken, and the test checks the client, the server and the now empty quest collection.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class QuestSpeedUpTests
	{
		private const string Item = "_usualQuestsView/_container/QuestItem(Clone)/";

		[Fact]
		public void AQuestSpedUpByABoughtItemIsDoneAndItsRewardTaken()
		{
			using (var run = new StartRun())
			{
				// The minute-long quest of the start's two.
				run.Server.Player["timeQuests"]["quests"] = Newtonsoft.Json.Linq.JArray.Parse(
					"[{\"id\": 2, \"level\": 1, \"remainingTime\": -1, \"items\": [{\"id\": 4, \"level\": 1, \"count\": 100}]}]");
				Assert.True(run.ReachBase());
				// Item 4 is read before the quest, so the reward can be checked as iron + 100.
				var iron = run.Get<ItemManager>().UserStorage.GetItemValue(4, 1);

				Assert.True(EngineLoop.Click("_taskButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find(Item + "_performButton") != null));
				ShopRun.Settle(run, 100);
				// The quest object is kept so that the replacement from the server's answer can be
				// noticed as a different instance.
				var quest = run.Get<QuestManager>().GetQuest(2);
				Assert.True(EngineLoop.Click(Item + "_performButton"));
				// The server's answer (its quest list) replaces the quest: a speed-up used before it would be lost.
				Assert.True(run.RunUntil(() => run.Requests.Contains("timeQuestStart") && run.Get<QuestManager>().GetQuest(2) != quest && Base.UpgradeTests.Shown(Item + "_speedUpButton")));

				// The five minutes' speed-up, not owned: bought and used for its gems.
				Assert.True(EngineLoop.Click(Item + "_speedUpButton"));
				// Waits for the window and for the row bound to item 101, since rows can exist
				// before their data has been assigned.
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.BUY_AND_USE_OBJECT
					&& Object.FindObjectsOfType<BuyAndUseObjectItemView>().Any(v => v.ObjectData != null && v.ObjectData.ID == 101)));
				// Two extra frames let the row's buttons finish their layout before one is
				// invoked.
				EngineLoop.RunFrames(2);
				var row = Object.FindObjectsOfType<BuyAndUseObjectItemView>().First(v => v.ObjectData != null && v.ObjectData.ID == 101);
				// Includes inactive children, so the buy button is found even if it is still
				// inactive. ShopRun.Click then returns false for an inactive one.
				Assert.True(ShopRun.Click(row.GetComponentsInChildren<UnityEngine.UI.Button>(true).First(b => b.name == "_buyItemButton").gameObject));
				// If the server started the test with 500 of item 1, as the base-name test's 100
				// spent from 500 suggests, then 450 means the purchase cost 50 gems.
				Assert.True(run.RunUntil(() => run.Requests.Contains("accelerationProcess") && run.Server.ItemCount(1) == 450));

				Assert.True(run.RunUntil(() => Base.UpgradeTests.Shown(Item + "_rewardButton")));
				Assert.True(EngineLoop.Click(Item + "_rewardButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("timeQuestTakeRewards") && run.Server.ItemCount(4) == iron + 100));
				Assert.Equal(iron + 100, run.Get<ItemManager>().UserStorage.GetItemValue(4, 1));
				// The bought item is used up rather than kept in storage.
				Assert.Equal(0, run.Server.ItemCount(101));
				Assert.Empty(run.Get<QuestManager>().Collection);
			}
		}
	}
}
