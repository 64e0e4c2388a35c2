/*
 * Covers the offline side of the game. A player location of the offline type switches the game
 * state to OFFLINE after getLocation. The offline campaign's missions arrive with
 * getSingleMissions at sign-in, and they are stored in local storage so that an offline start can
 * find them.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Types;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class OfflineTests
	{
		[Fact]
		public void ALocationOfTheOfflineTypePutsTheGameInOfflineMode()
		{
			using (var run = new StartRun())
			{
				// Set before the run signs in, so the first location the client receives is
				// already offline.
				run.Server.Player["location"]["type"] = (int)global::Locations.LocationType.Offline;
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.OFFLINE));
				Assert.Contains("getLocation", run.Requests);
			}
		}

		[Fact]
		public void TheOfflineCampaignsMissionsComeAtSignInAndAreKeptForAnOfflineStart()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["singleMissions"] = JArray.Parse("[{\"id\": 1, \"stars\": 2}]");
				Assert.True(run.ReachBase());
				var company = run.Get<OfflineCompanyManager>();
				// The single mission {id 1, stars 2} leads to a collection of one and 2 user
				// stars.
				Assert.True(run.RunUntil(() => company.Collection != null && company.Collection.Count == 1));
				Assert.Contains("getSingleMissions", run.Requests);
				Assert.Equal(2, company.UserStars);

				// The empty list is the fallback used when nothing is stored under the key. An
				// empty list here would make Single throw.
				var stored = run.Get<StorageDataManager>().Get(Constants.StorageDataKeys.OfflineCompany, new System.Collections.Generic.List<global::Net.MissionSummary>());
				Assert.Equal(2, stored.Single().stars);
			}
		}
	}
}
