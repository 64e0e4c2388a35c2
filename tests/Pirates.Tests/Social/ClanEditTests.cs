/*
 * Covers a clan leader editing the clan. OpenEdit joins the clan before sign-in and walks the clan
 * window to its edit view. One test changes the type and description and sees both in the clan
 * window and on the server. TurnEmblem opens the emblem window and turns its background once: one
 * test pays with an owned emblem item, and the other buys that item with gems after an unchanged
 * emblem has been refused.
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
	public class ClanEditTests
	{
		/// <summary>The player leads the stand-in's clan and opens its edit window from the clan tab of the clan window.</summary>
		private static ClanEditView OpenEdit(StartRun run)
		{
			// Called before ReachBase, so the server lists the clan from the first sign-in.
			ClanHelpTests.JoinClan(run, 4);
			Assert.True(run.ReachBase());
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_clanButton"));
			// Also waits for clan 1 to be known, since the clan tab's edit controls depend on it.
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<ClanWindowView>().Length == 1 && run.Get<ClanManager>().GetClan(1) != null));
			Assert.True(EngineLoop.Click("_clanToggle"));
			var clanTab = Ui.Live<ClanWindowView>()[0].ClanTabView;
			// The edit object turns on only for a leader, so it is waited for before its button is
			// clicked.
			Assert.True(run.RunUntil(() => clanTab.transform.Find("_editObject").gameObject.activeSelf));
			Assert.True(Ui.Click(clanTab, "_editButton"));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_EDIT && Ui.Live<ClanEditView>().Length == 1));
			// Two frames let the edit view finish setting up before its buttons are invoked.
			EngineLoop.RunFrames(2);
			return Ui.Live<ClanEditView>()[0];
		}

		[Fact]
		public void ALeaderChangesTheClansTypeAndDescriptionAndTheClanWindowShowsThem()
		{
			using (var run = new StartRun())
			{
				var edit = OpenEdit(run);
				// One step to the right moves the type from its start to ClanInvitation, which the
				// server stores as 1.
				Assert.True(Ui.Click(edit, "_rightTypeButton"));
				Assert.True(EngineLoop.Type("_descriptionInput", "Only the bold"));
				Assert.True(Ui.Click(edit, "_saveButton"));

				var windows = run.Get<IWindowsManager>();
				var clan = run.Get<ClanManager>().GetClan(1);
				// Both the clan's type and the return to the clan window are waited for, so the
				// description can be read at once.
				Assert.True(run.RunUntil(() => clan.type == ClanType.ClanInvitation && windows.CurrentWindow == WindowId.CLAN));
				Assert.Equal("Only the bold", clan.description);
				Assert.Equal(1, (int)run.Server.Player["clans"][0]["type"]);
				// The type is shown as its localization key with the number 1.
				Assert.True(run.RunUntil(() => Ui.Live<ClanWindowView>().Length == 1 && Ui.Live<ClanWindowView>()[0].transform.Find("_typeText").GetComponent<UnityEngine.UI.Text>().text == "clan_type_1"));
			}
		}

		/// <summary>From the clan edit window's emblem button to the emblem window, where the background is turned once.</summary>
		private static ClanCreateGerbWindowView TurnEmblem(StartRun run)
		{
			// This _editButton belongs to the edit view, where it opens the emblem window. It is a
			// different button from the clan tab's one.
			Assert.True(Ui.Click(OpenEdit(run), "_editButton"));
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.CLAN_EDIT_GERB && Ui.Live<ClanCreateGerbWindowView>().Length == 1));
			EngineLoop.RunFrames(2);
			var emblem = Ui.Live<ClanCreateGerbWindowView>()[0];
			// One turn of the background changes the emblem from the one saved.
			Assert.True(Ui.Click(emblem, "_rightButton"));
			return emblem;
		}

		[Fact]
		public void TheClansEmblemIsChangedFromTheClanEditForTheEmblemItem()
		{
			using (var run = new StartRun())
			{
				((Newtonsoft.Json.Linq.JArray)run.Server.Player["location"]["items"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\": 148, \"level\": 1, \"count\": 1}"));
				// Item 148 is added to the server's items before sign-in, so the client owns it
				// when the emblem is applied.
				var emblem = TurnEmblem(run);
				Assert.True(Ui.Click(emblem, "_applyButton"));

				var player = run.Get<PlayerProfile>().PlayerInfo;
				// The server's icon string moves away from its starting value once the change is
				// handled.
				Assert.True(run.RunUntil(() => (string)run.Server.Player["clans"][0]["icon"] != "2_0_5_3_11"));
				// The client's player info and the server hold the same new icon.
				Assert.Equal(player.ClanIcon, (string)run.Server.Player["clans"][0]["icon"]);
				// The owned emblem item is spent, and nothing is bought.
				Assert.DoesNotContain(run.Server.Player["location"]["items"], i => (int)i["id"] == 148);
				Assert.DoesNotContain("buyItem", run.Requests);
			}
		}

		[Fact]
		public void WithoutTheEmblemItemItIsBoughtForGemsAndAnUnchangedEmblemIsRefused()
		{
			using (var run = new StartRun())
			{
				// A known starting icon lets the test tell an unchanged emblem from a changed one.
				run.Server.Player["clans"][0]["icon"] = "0_0_0_6_1";
				var emblem = TurnEmblem(run);
				// Turning left undoes the right turn that TurnEmblem made, so the emblem is back
				// as it was.
				Assert.True(Ui.Click(emblem, "_leftButton"));
				Assert.True(Ui.Click(emblem, "_applyButton"));
				// Ten frames give a refused apply time to send a request if it were going to.
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("changeClanIcon", run.Requests);

				// Turning right again changes the emblem, so this apply is accepted.
				Assert.True(Ui.Click(emblem, "_rightButton"));
				Assert.True(Ui.Click(emblem, "_applyButton"));
				Assert.True(run.RunUntil(() => (string)run.Server.Player["clans"][0]["icon"] != "0_0_0_6_1"));
				Assert.Contains("buyItem", run.Requests);
				// Item 1 ends at 300 after the emblem item has been bought with gems.
				Assert.Equal(300, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"]);
			}
		}
	}
}
