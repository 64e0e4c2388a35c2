/*
 * End-to-end tests of joining a clan found in the search, for a player who signs in without a
 * clan. SearchClans brings the run to the base, opens the create window's search tab, and returns
 * the single result row. Each test first sets the clan's "type" in the server JSON, which decides
 * which buttons the row offers and which requests a press sends. The second test also withdraws
 * its request through the requests tab and a confirm popup.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Windows;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class ClanJoinTests
	{
		/// <summary>A player without a clan opens the clan search from the HUD; the stand-in's clan is found.</summary>
		private static SearchClanItemView SearchClans(StartRun run)
		{
			Assert.True(run.ReachBase());
			Assert.True(EngineLoop.Click("_clanButton"));
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.CLAN_CREATE && Ui.Live<ClanCreateWindowView>().Length == 1));
			Assert.True(EngineLoop.Click("_toggleSearch"));
			var search = Ui.Live<ClanCreateWindowView>()[0].SearchView;
			// The search is expected to find exactly one clan, the first clan in the server JSON.
			Assert.True(run.RunUntil(() => search.GetComponentsInChildren<SearchClanItemView>().Length == 1));
			EngineLoop.RunFrames(2);
			return search.GetComponentsInChildren<SearchClanItemView>()[0];
		}

		[Fact]
		public void AnOpenClanFoundInTheSearchIsJoinedAndItsWindowListsThePlayerAmongItsMembers()
		{
			using (var run = new StartRun())
			{
				Assert.True(Ui.Click(SearchClans(run), "_joinButton"));
				var windows = run.Get<IWindowsManager>();
				// Waits for three things: the window has switched to CLAN, the view exists, and
				// ClanManager has loaded clan 1.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<ClanWindowView>().Length == 1 && run.Get<ClanManager>().GetClan(1) != null));
				Assert.Equal(1, run.Get<PlayerProfile>().PlayerInfo.ClanId);

				Assert.True(EngineLoop.Click("_clanToggle"));
				// Two member rows: the clan's existing member and the player.
				Assert.True(run.RunUntil(() => Ui.Live<ClanMemberItemView>().Length == 2));
				Assert.Contains(Ui.Live<ClanMemberItemView>(), row => row.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "Player"));
				Assert.Equal(2, run.Server.Player["clans"][0]["members"].Count());
			}
		}

		[Fact]
		public void AskingToJoinAClanByInvitationSendsARequestOnceAndTheRequestIsWithdrawnFromTheSentTab()
		{
			using (var run = new StartRun())
			{
				// With type 1, the row below hides _joinObject, so the player has to send a
				// request.
				run.Server.Player["clans"][0]["type"] = 1;
				var row = SearchClans(run);
				Assert.False(row.transform.Find("_joinObject").gameObject.activeSelf);
				Assert.True(Ui.Click(row, "_requestButton"));
				var clans = run.Get<ClanManager>();
				Assert.True(run.RunUntil(() => clans.JoinRequests.Count == 1));
				// The request the server stored carries the player's id 1.
				Assert.Equal(1, (int)run.Server.Player["clans"][0]["requests"][0]["id"]);
				Assert.False(run.Get<PlayerProfile>().PlayerInfo.HasClan);

				// Asked again, the server says the request is already sent and keeps the one.
				Assert.True(Ui.Click(row, "_requestButton"));
				// Waits until a second clanJoinRequest has been sent; ten more frames then let its
				// answer arrive before the single-entry checks.
				Assert.True(run.RunUntil(() => run.Requests.Count(r => r == "clanJoinRequest") == 2));
				EngineLoop.RunFrames(10);
				Assert.Single(clans.JoinRequests);
				Assert.Single(run.Server.Player["clans"][0]["requests"]);

				Assert.True(EngineLoop.Click("_toggleBids"));
				Assert.True(EngineLoop.Click("_sendedToggle"));
				var sent = Ui.Live<ClanCreateWindowView>()[0].RequestsTab.SendedView;
				Assert.True(run.RunUntil(() => sent.GetComponentsInChildren<RequestClanItemView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(Ui.Click(sent.GetComponentsInChildren<RequestClanItemView>()[0], "_revokeButton"));
				// Withdrawing asks for confirmation in a ClanRevokeInvitePopupView before anything
				// is sent.
				Assert.True(run.RunUntil(() => Ui.Live<ClanRevokeInvitePopupView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_confirmButton"));
				Assert.True(run.RunUntil(() => clans.JoinRequests.Count == 0));
				Assert.Empty(run.Server.Player["clans"][0]["requests"]);
			}
		}

		[Fact]
		public void AClosedClanIsNeitherJoinedNorAsked()
		{
			using (var run = new StartRun())
			{
				// With type 2, pressing the join button sends neither clanJoin nor
				// clanJoinRequest, and the create window stays current.
				run.Server.Player["clans"][0]["type"] = 2;
				Assert.True(Ui.Click(SearchClans(run), "_joinButton"));
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("clanJoin", run.Requests);
				Assert.DoesNotContain("clanJoinRequest", run.Requests);
				Assert.Equal(WindowId.CLAN_CREATE, run.Get<IWindowsManager>().CurrentWindow);
			}
		}
	}
}
