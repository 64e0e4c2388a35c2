using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class EventsTests
	{
		[Fact]
		public void TheEventsWindowListsTheRunningEventAndCompetitionAndOpensTheCompetitionsDetails()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["gameBonuses"]["bonuses"] = Newtonsoft.Json.Linq.JArray.Parse("[{\"id\": 1, \"bonusId\": 1, \"remainingTime\": 3600, \"timeToStart\": 0}]");
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.Contains("competitionsGet", run.Requests);

				Assert.True(EngineLoop.Click("_competitionButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<EventItemView>() != null));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<CompetitionItemView>() != null));
				Assert.Equal("competition_builder", EngineLoop.Find("_activeCompetitionsPoolFactory/_prefab(Clone)/_txtName").GetComponent<UnityEngine.UI.Text>().text);

				Assert.True(EngineLoop.Click("_activeCompetitionsPoolFactory/_prefab(Clone)/_btnItem"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.EVENT_DETAILS && Object.FindObjectOfType<DetailEventWindowView>() != null));
			}
		}
	}
}
