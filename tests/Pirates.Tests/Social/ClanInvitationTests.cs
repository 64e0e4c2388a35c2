/*
 * End-to-end tests of clan invitations and join requests, seen from both sides. OpenInvitation
 * seeds an invitation into the first clan for a player who has no clan, then opens the inbox row
 * for it. LeadClanWithoutRival makes the player the only member of that clan, with status 4, and
 * brings the run to the base. OpenRotation then reaches the rotation window through the clan
 * window, so it needs the player to be in a clan already. Each test presses a button on a row,
 * waits for ClanManager's lists to change, and checks the server JSON.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class ClanInvitationTests
	{
		/// <summary>The stand-in's clan (Rival's) has invited the player; the player opens the inbox of the clan requests tab.</summary>
		private static RequestClanItemView OpenInvitation(StartRun run)
		{
			// One invitation with id 1 from sender 2. It is seeded before ReachBase so the client
			// loads it at sign-in.
			run.Server.Player["clans"][0]["invitations"] = JArray.Parse("[{\"id\": 1, \"senderId\": 2, \"time\": 0}]");
			Assert.True(run.ReachBase());
			Assert.True(EngineLoop.Click("_clanButton"));
			// The clan button opens CLAN_CREATE, not CLAN, because the player is not in any clan.
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.CLAN_CREATE && Ui.Live<ClanCreateWindowView>().Length == 1));
			Assert.True(EngineLoop.Click("_toggleBids"));
			var inbox = Ui.Live<ClanCreateWindowView>()[0].RequestsTab.InboxView;
			Assert.True(run.RunUntil(() => inbox.GetComponentsInChildren<RequestClanItemView>().Length == 1));
			EngineLoop.RunFrames(2);
			return inbox.GetComponentsInChildren<RequestClanItemView>()[0];
		}

		/// <summary>The player leads the stand-in's clan, which Rival has left; the clan window's rotation button opens its requests.</summary>
		private static void LeadClanWithoutRival(StartRun run)
		{
			// JToken.Remove removes the first member from its array, so after the next line the
			// player is the clan's only member.
			run.Server.Player["clans"][0]["members"][0].Remove();
			ClanHelpTests.JoinClan(run, 4);
			Assert.True(run.ReachBase());
		}

		/// <summary>
		/// Needs ReachBase done and the player in a clan, since the clan button must open CLAN for
		/// the info tab's rotation button to be there.
		/// </summary>
		private static ClanRotationWindowView OpenRotation(StartRun run)
		{
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_clanButton"));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
			Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_rotationButton"));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_ROTATION && Ui.Live<ClanRotationWindowView>().Length == 1));
			EngineLoop.RunFrames(2);
			return Ui.Live<ClanRotationWindowView>()[0];
		}

		[Fact]
		public void AnInvitedPlayerAcceptsTheClansInvitationAndBecomesAMember()
		{
			using (var run = new StartRun())
			{
				Assert.True(Ui.Click(OpenInvitation(run), "_acceptButton"));
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.ClanId == 1 && run.Get<ClanManager>().Invitations.Count == 0));
				// Two members: the clan's existing member plus the player who accepted.
				Assert.Equal(2, run.Server.Player["clans"][0]["members"].Count());
				Assert.Empty(run.Server.Player["clans"][0]["invitations"]);
			}
		}

		[Fact]
		public void ARejectedInvitationLeavesTheInboxAndTheClan()
		{
			using (var run = new StartRun())
			{
				Assert.True(Ui.Click(OpenInvitation(run), "_rejectButton"));
				Assert.True(run.RunUntil(() => run.Get<ClanManager>().Invitations.Count == 0));
				Assert.Empty(run.Server.Player["clans"][0]["invitations"]);
				// Rejecting empties the invitations but leaves the player without a clan.
				Assert.False(run.Get<PlayerProfile>().PlayerInfo.HasClan);
			}
		}

		[Fact]
		public void ALeaderAcceptsAJoinRequestFromTheRotationWindowAndTheClanListsTheNewMember()
		{
			using (var run = new StartRun())
			{
				// A join request from user 2, the member that LeadClanWithoutRival then removes,
				// so that user can be accepted back.
				run.Server.Player["clans"][0]["requests"] = JArray.Parse("[{\"id\": 2, \"time\": 0}]");
				LeadClanWithoutRival(run);
				var inbox = OpenRotation(run).InboxView;
				Assert.True(run.RunUntil(() => inbox.GetComponentsInChildren<ClanRotationRequestItemView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(Ui.Click(inbox.GetComponentsInChildren<ClanRotationRequestItemView>()[0], "_acceptButton"));
				var clans = run.Get<ClanManager>();
				// Waits for the request list to empty and for the clan's member list to grow from
				// 1 to 2.
				Assert.True(run.RunUntil(() => clans.ClanRequests.Count == 0 && clans.GetClan(1).members.Length == 2));
				Assert.Empty(run.Server.Player["clans"][0]["requests"]);

				// The clan's rotation tells who took Rival in.
				Assert.True(EngineLoop.Click("_toggleRotations"));
				Assert.True(run.RunUntil(() => Ui.Live<ClanRotationActionView>().Length == 1));
				// The rotation entry's text ends with the accepting player's name.
				Assert.Contains(Ui.Live<ClanRotationActionView>()[0].GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.EndsWith(" Player"));
			}
		}

		[Fact]
		public void ALeaderRejectsAJoinRequestAndThePlayerStaysOut()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["clans"][0]["requests"] = JArray.Parse("[{\"id\": 2, \"time\": 0}]");
				LeadClanWithoutRival(run);
				var inbox = OpenRotation(run).InboxView;
				Assert.True(run.RunUntil(() => inbox.GetComponentsInChildren<ClanRotationRequestItemView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(Ui.Click(inbox.GetComponentsInChildren<ClanRotationRequestItemView>()[0], "_rejectButton"));
				var clans = run.Get<ClanManager>();
				Assert.True(run.RunUntil(() => clans.ClanRequests.Count == 0));
				// The player is still the only member, so rejecting added no one.
				Assert.Single(run.Server.Player["clans"][0]["members"]);
			}
		}

		[Fact]
		public void ALeaderInvitesAPlayerFromTheWorldChatAndWithdrawsTheInvitationFromTheRotationWindow()
		{
			using (var run = new StartRun())
			{
				LeadClanWithoutRival(run);
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_chatButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_CHAT && Ui.Live<ClanChatWindowView>().Length == 1));
				var world = Ui.Live<ClanChatWindowView>()[0].CommonTabView;
				// The world chat tab is expected to hold exactly one message, and its sender's
				// button opens the player menu.
				Assert.True(run.RunUntil(() => world.GetComponentsInChildren<ClanChatItemView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(Ui.Click(world.GetComponentsInChildren<ClanChatItemView>()[0], "_playerButton"));
				Assert.True(run.RunUntil(() => Ui.Live<PlayerMenuPopupElementView>().Length > 0));
				EngineLoop.RunFrames(2);
				// Finds the menu entry by its exact text "clan_invite", which is what the entry
				// shows in this run.
				var invite = Ui.Live<PlayerMenuPopupElementView>().First(e => e.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(t => t.text == "clan_invite"));
				Assert.True(Ui.Click(invite, "_button"));
				var clans = run.Get<ClanManager>();
				Assert.True(run.RunUntil(() => clans.IsInvitationSended(2)));
				// The server now holds an invitation for user 2, the sender of the chat message.
				Assert.Equal(2, (int)run.Server.Player["clans"][0]["invitations"][0]["id"]);
				// The chat window is closed and given five frames, so OpenRotation starts again
				// from the HUD's clan button.
				windows.Close(windows.CurrentWindow, true);
				EngineLoop.RunFrames(5);

				var rotation = OpenRotation(run);
				Assert.True(EngineLoop.Click("_toggleSended"));
				Assert.True(run.RunUntil(() => rotation.SendedView.GetComponentsInChildren<ClanRotationRequestItemView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(Ui.Click(rotation.SendedView.GetComponentsInChildren<ClanRotationRequestItemView>()[0], "_revokeButton"));
				// Withdrawing clears both the client's record for user 2 and the server's
				// invitations.
				Assert.True(run.RunUntil(() => !clans.IsInvitationSended(2)));
				Assert.Empty(run.Server.Player["clans"][0]["invitations"]);
			}
		}
	}
}
