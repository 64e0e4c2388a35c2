/*
 * End-to-end tests of a leader managing a member from the clan chat. OpenRivalsMenu sets the
 * existing member's status to 1, adds the player with status 4, and opens the clan chat tab. There
 * it taps the single message's sender, which opens the player menu. ChooseAndConfirm picks a menu
 * entry by its text and confirms, and the tests then check the member's status or the member count
 * on both client and server.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class ClanMembersTests
	{
		/// <summary>The player leads the stand-in's clan, Rival is a member; the clan chat is opened and Rival's name tapped.</summary>
		private static PlayerMenuPopupView OpenRivalsMenu(StartRun run)
		{
			// The first member gets status 1, the value that the demote test below treats as the
			// lowest rank.
			run.Server.Player["clans"][0]["members"][0]["status"] = 1;
			ClanHelpTests.JoinClan(run, 4);
			Assert.True(run.ReachBase());
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_chatButton"));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_CHAT && Object.FindObjectOfType<ClanChatWindowView>() != null));
			Assert.True(EngineLoop.Click("_clanToggle"));
			var clanTab = Object.FindObjectOfType<ClanChatWindowView>().ClanTabView;
			Assert.True(run.RunUntil(() => clanTab.GetComponentsInChildren<ClanChatItemView>().Length == 1));
			EngineLoop.RunFrames(2);
			Assert.True(Ui.Click(clanTab.GetComponentsInChildren<ClanChatItemView>()[0], "_playerButton"));
			// Also waits for ClanManager to have clan 1, since the tests read its members
			// afterwards.
			Assert.True(run.RunUntil(() => Ui.Live<PlayerMenuPopupView>().Length == 1 && Ui.Live<PlayerMenuPopupElementView>().Length > 0 && run.Get<ClanManager>().GetClan(1) != null));
			EngineLoop.RunFrames(2);
			return Ui.Live<PlayerMenuPopupView>()[0];
		}

		/// <summary>Taps the entry of the player menu that shows this text, then confirms.</summary>
		private static void ChooseAndConfirm(StartRun run, string text)
		{
			// The entry is found by exact text, searching inactive children too. First throws if
			// no entry shows that text.
			var element = Ui.Live<PlayerMenuPopupElementView>().First(e => e.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(t => t.text == text));
			Assert.True(Ui.Click(element, "_button"));
			Assert.True(run.RunUntil(() => Ui.Live<ConfirmationWindowView>().Length == 1));
			EngineLoop.RunFrames(2);
			Assert.True(EngineLoop.Click("_confirmationButton"));
		}

		[Fact]
		public void ALeaderPromotesAMemberFromTheClanChatAndTheClanShowsTheNewRank()
		{
			using (var run = new StartRun())
			{
				OpenRivalsMenu(run);
				ChooseAndConfirm(run, "clan_promote");
				var clans = run.Get<ClanManager>();
				// Promotion raises member 2's status from 1 to 2 on the client, and the next line
				// checks the server.
				Assert.True(run.RunUntil(() => clans.GetClan(1).GetMember(2).status == 2));
				Assert.Equal(2, (int)run.Server.Player["clans"][0]["members"][0]["status"]);
			}
		}

		[Fact]
		public void AMemberIsNotDemotedBelowMemberAndALeaderExcludesThem()
		{
			using (var run = new StartRun())
			{
				OpenRivalsMenu(run);
				// A member is the lowest rank: the menu refuses to demote and sends nothing.
				var demote = Ui.Live<PlayerMenuPopupElementView>().First(e => e.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(t => t.text == "clan_demote"));
				Assert.True(Ui.Click(demote, "_button"));
				// Ten frames give a popup or a request the chance to appear, since the check is
				// for their absence.
				EngineLoop.RunFrames(10);
				Assert.Empty(Ui.Live<ConfirmationWindowView>());
				Assert.DoesNotContain("clanDemoteUser", run.Requests);

				ChooseAndConfirm(run, "clan_exclude");
				var clans = run.Get<ClanManager>();
				// Excluding the member leaves the player as the only member of clan 1.
				Assert.True(run.RunUntil(() => clans.GetClan(1).members.Length == 1));
				Assert.Single(run.Server.Player["clans"][0]["members"]);
			}
		}
	}
}
