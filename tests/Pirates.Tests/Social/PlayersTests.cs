/*
 * Tests the world chat's player menu and what it leads to: the other player's info window, a
 * dialogue with him and the player's own profile. One helper waits for a chat row with the
 * sender's name and taps the last such row. Another reads a named field from the info window.
 * Tests first reach the base, open chat and tap a sender. They then follow the opened windows
 * through the windows manager and the views found live in the scene.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class PlayersTests
	{
		/// <summary>A tap on the sender of the world chat's last message from that player.</summary>
		private static void TapChatSender(StartRun run, string sender)
		{
			// The wait covers rows that arrive after the chat opens. Last then picks the newest
			// row of that sender when there are several.
			Assert.True(run.RunUntil(() => Ui.Live<ClanChatItemView>().Any(row => row.transform.Find("_nameText").GetComponent<Text>().text == sender)));
			var row = Ui.Live<ClanChatItemView>().Last(r => r.transform.Find("_nameText").GetComponent<Text>().text == sender);
			Assert.True(Ui.Click(row, "_playerButton"));
		}

		private static string Field(PlayerInfoWindowView view, string key)
		{
			// The path is built from the key. For example, "power" reads
			// "playerPanel/powerField/powerValue".
			return view.transform.Find("playerPanel/" + key + "Field/" + key + "Value").GetComponent<Text>().text;
		}

		[Fact]
		public void ATapOnAWorldChatSenderOpensHisMenuAndItsInfoButtonHisProfile()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_chatButton"));
				TapChatSender(run, "Rival");
				Assert.True(run.RunUntil(() => Ui.Live<PlayerMenuPopupView>().Length == 1));
				var menu = Ui.Live<PlayerMenuPopupView>()[0];
				Assert.Equal("Rival", menu.transform.Find("_playerAvatarName/_txtName").GetComponent<Text>().text);
				// The menu for the Rival has exactly one element, labelled "message".
				Assert.Equal(new[] { "message" }, Ui.Live<PlayerMenuPopupElementView>().Select(e => e.transform.Find("_btnInfo/_text").GetComponent<Text>().text).ToArray());

				Assert.True(Ui.Click(menu, "_btnInfo"));
				var windows = run.Get<IWindowsManager>();
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.PLAYER_INFO && Ui.Live<PlayerInfoWindowView>().Length == 1));
				// The info window sends a profile request for the player tapped.
				Assert.Contains("userProfile", run.Requests);
				var info = Ui.Live<PlayerInfoWindowView>()[0];
				Assert.True(run.RunUntil(() => info.TitleLabel == "Rival"));
				Assert.Equal("10", Field(info, "power"));
				Assert.Equal("Sea Wolves", Field(info, "clan"));
				Assert.Equal("х:360 y:700", Field(info, "coordinates"));
				// Opening the info window must also close the menu.
				Assert.Empty(Ui.Live<PlayerMenuPopupView>());
			}
		}

		[Fact]
		public void AMessageSentAfterTheProfilesDialogTabIsChosenAgainShowsInIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_chatButton"));
				TapChatSender(run, "Rival");
				Assert.True(run.RunUntil(() => Ui.Live<PlayerMenuPopupView>().Length == 1));
				Assert.True(Ui.Click(Ui.Live<PlayerMenuPopupView>()[0], "_btnInfo"));
				Assert.True(run.RunUntil(() => Ui.Live<PlayerInfoWindowView>().Length == 1));

				// The dialog tab chosen, its toggle clicked off and then on again: the tab is chosen anew.
				for (var i = 0; i < 3; i++)
				{
					Assert.True(EngineLoop.Click("dialogsTab"));
					EngineLoop.RunFrames(2);
				}
				Assert.True(run.RunUntil(() => Ui.Live<PostDialogWindowView>().Length == 1));
				Assert.True(EngineLoop.Type("_input", "Ahoy"));
				Assert.True(Ui.Click(Ui.Live<PostDialogWindowView>()[0], "_button"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("mailSendMessage")));
				// The sent message must show as the one outbox message in the dialog.
				Assert.True(run.RunUntil(() => Ui.Live<PostDialogOutboxMessageView>().Length == 1));
			}
		}

		[Fact]
		public void ATapOnThePlayersOwnChatMessageOpensHisProfileInsteadOfTheMenu()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_chatButton"));
				// Chat opens with a single row, and the player's own message makes the second.
				Assert.True(run.RunUntil(() => Ui.Live<ClanChatItemView>().Length == 1));
				Assert.True(EngineLoop.Type("_inputField", "Mine"));
				Assert.True(EngineLoop.Click("_sendMessageButton"));
				Assert.True(run.RunUntil(() => Ui.Live<ClanChatItemView>().Length == 2));

				TapChatSender(run, "Player");
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.PERSONAL_ACCOUNT && Ui.Live<PersonalAccountWindowView>().Length == 1));
				// The current window data carries which tab the personal account opened on.
				Assert.Equal(PersonalAccountWindowTab.Profile, ((PersonalAccountWindowData)windows.CurrentWindowData).Tab);
				Assert.Empty(Ui.Live<PlayerMenuPopupView>());
			}
		}
	

		[Fact]
		public void TheMenusMessageBeginsADialogueWithThatPlayer()
		{
			using (var run = new StartRun())
			{
				var mail = run.Server.Player["mail"];
				((JArray)mail["dialogues"]).Clear();
				((Newtonsoft.Json.Linq.JObject)mail["dialogueMessages"]).RemoveAll();
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_chatButton"));
				TapChatSender(run, "Rival");
				Assert.True(run.RunUntil(() => Ui.Live<PlayerMenuPopupElementView>().Length == 1));
				// The menu's single element is the message button.
				Assert.True(Ui.Click(Ui.Live<PlayerMenuPopupElementView>()[0], "_button"));

				var windows = run.Get<IWindowsManager>();
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.POST_DIALOG && Ui.Live<PostDialogWindowView>().Length == 1));
				var dialog = Ui.Live<PostDialogWindowView>()[0];
				Assert.True(EngineLoop.Type("_input", "Parley?"));
				Assert.True(Ui.Click(dialog, "_button"));
				Assert.True(run.RunUntil(() => Ui.Live<PostDialogOutboxMessageView>().Length == 1));
				var begun = mail["dialogues"].Single();
				Assert.Equal(2, (int)begun["talker"]["id"]);
				// Messages are keyed by the dialogue's id, and the one message there must be the
				// text typed.
				Assert.Equal("Parley?", (string)mail["dialogueMessages"][(string)begun["id"]].Single()["text"]);
			}
		}
	}
}
