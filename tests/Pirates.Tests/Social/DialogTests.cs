/*
 * Opens the mailbox from the base HUD, switches to its dialogs tab and opens the one dialogue row,
 * whose messages arrive by a mailGetDialogue request. A message typed and sent there must show as
 * an outbox row and reach the server.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class DialogTests
	{
		[Fact]
		public void ADialogueOpensFromTheMailboxAndASentMessageShowsInIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_mailButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<PostWindowView>() != null));
				Assert.True(EngineLoop.Click("_dialogsButton"));
				Assert.True(run.RunUntil(() => Ui.Live<PostWindowItemView>().Length == 1));

				Assert.True(Ui.Click(Ui.Live<PostWindowItemView>()[0], "_button"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.POST_DIALOG && Ui.Live<PostDialogInboxMessageView>().Length == 1));
				Assert.Contains("mailGetDialogue", run.Requests);

				var dialog = Object.FindObjectOfType<PostDialogWindowView>();
				Assert.True(EngineLoop.Type("_input", "Fair winds"));
				Assert.True(Ui.Click(dialog, "_button"));
				Assert.True(run.RunUntil(() => Ui.Live<PostDialogOutboxMessageView>().Length == 1));
				// The server's player JSON keeps dialogue 1's messages in order, so the sent text
				// must be its last.
				Assert.Equal("Fair winds", (string)run.Server.Player["mail"]["dialogueMessages"]["1"].Last()["text"]);
				Assert.Equal(string.Empty, dialog.InputText);
			}
		}
	}
}
