/*
 * Checks that the quest window keeps each row's description when one quest starts and the server
 * sends back a new quest list. The rows are read from the scene and their description texts are
 * sorted, so the row order does not matter.
 */
using System.Linq;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class QuestDescriptionTests
	{
		[Fact]
		public void EveryQuestKeepsItsDescriptionOnceOneIsStarted()
		{
			using (var run = new StartRun())
			{
				// Two quests, ids 1 and 2, neither started (remainingTime -1), each paying 100 of
				// item 6.
				run.Server.Player["timeQuests"]["quests"] = Newtonsoft.Json.Linq.JArray.Parse(
					"[{\"id\": 1, \"level\": 1, \"remainingTime\": -1, \"items\": [{\"id\": 6, \"level\": 1, \"count\": 100}]}, {\"id\": 2, \"level\": 1, \"remainingTime\": -1, \"items\": [{\"id\": 6, \"level\": 1, \"count\": 100}]}]");
				Assert.True(run.ReachBase());

				Assert.True(EngineLoop.Click("_taskButton"));
				Assert.True(run.RunUntil(() => Rows().Length == 2));
				ShopRun.Settle(run, 100);
				// The descriptions are compared after sorting.
				Assert.Equal(new[] { "quest_collect_iron_description", "quest_collect_wood_description" }, Descriptions());

				// The row is looked up by its quest id, not by its position, because two rows
				// share the same clone name.
				var wood = Rows().First(row => row.Data.Id == 1);
				Assert.True(ShopRun.Click(wood.transform.Find("_performButton").gameObject));
				Assert.True(run.RunUntil(() => run.Requests.Contains("timeQuestStart")));
				// The quest ends after 2 seconds, long after the server's new quest list has come.
				Assert.True(run.RunUntil(() => wood.transform.Find("_rewardButton").gameObject.activeInHierarchy));

				// The same two descriptions as before the start: a row refreshed from the new list
				// has not taken the other quest's text.
				Assert.Equal(new[] { "quest_collect_iron_description", "quest_collect_wood_description" }, Descriptions());
			}
		}

		private static string[] Descriptions()
		{
			// Sorting makes the result independent of the order the scene returns rows in.
			return Rows().Select(row => row.transform.Find("_questDescription").GetComponent<UnityEngine.UI.Text>().text).OrderBy(text => text).ToArray();
		}

		/// <summary>The window's quest rows (the row prefab's template holds no quest).</summary>
		private static QuestItemRender[] Rows()
		{
			return Object.FindObjectsOfType<QuestItemRender>().Where(row => row.Data != null).ToArray();
		}
	}
}
