/*
 * Opens the events window from the base's competition button and checks its lists and the
 * competition details. The first test gives the server's player one game bonus before sign-in and
 * confirms that sign-in requested competitions. It then finds both an event row and a competition
 * row before opening the competition's details. The second test reads the player's points from the
 * details' info tab, switches to ratings, and checks the player's row against those points and its
 * rank.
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
	public class EventsTests
	{
		[Fact]
		public void TheEventsWindowListsTheRunningEventAndCompetitionAndOpensTheCompetitionsDetails()
		{
			using (var run = new StartRun())
			{
				// One bonus with time to start 0 and remaining time 3600, so it is running at
				// sign-in.
				run.Server.Player["gameBonuses"]["bonuses"] = Newtonsoft.Json.Linq.JArray.Parse("[{\"id\": 1, \"bonusId\": 1, \"remainingTime\": 3600, \"timeToStart\": 0}]");
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.Contains("competitionsGet", run.Requests);

				Assert.True(EngineLoop.Click("_competitionButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<EventItemView>() != null));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<CompetitionItemView>() != null));
				// The competition row's name is the text key competition_builder.
				Assert.Equal("competition_builder", EngineLoop.Find("_activeCompetitionsPoolFactory/_prefab(Clone)/_txtName").GetComponent<UnityEngine.UI.Text>().text);

				Assert.True(EngineLoop.Click("_activeCompetitionsPoolFactory/_prefab(Clone)/_btnItem"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.EVENT_DETAILS && Object.FindObjectOfType<DetailEventWindowView>() != null));
			}
		}

		[Fact]
		public void TheCompetitionsRatingsRankThePlayerByHisPointsInIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_competitionButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<CompetitionItemView>() != null));
				Assert.True(EngineLoop.Click("_activeCompetitionsPoolFactory/_prefab(Clone)/_btnItem"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<DetailEventWindowView>() != null));
				// The points are read while the info tab is still showing, before the ratings
				// toggle switches tabs.
				var points = Map.MapRun.TextOf("InfoTab/_txtPointsValue");
				Assert.True(EngineLoop.Click("_ratingsToggle"));
				// Two rating rows appear: the player's and one other.
				Assert.True(run.RunUntil(() => Social.Ui.Live<LeaguePlayerRatingItemView>().Length == 2));
				// The player's own row carries his points in the competition, as the info tab shows them, and ranks below the Rival's.
				Assert.Equal(points, Map.MapRun.TextOf("_goCurrentUserPositionContainer/_txtPoints"));
				var row = Social.Ui.Live<LeaguePlayerRatingItemView>().Single(r => r.transform.Find("_txtName").GetComponent<UnityEngine.UI.Text>().text == "Player");
				Assert.Equal("2", row.transform.Find("_txtNumber").GetComponent<UnityEngine.UI.Text>().text);
			}
		}
	}
}
