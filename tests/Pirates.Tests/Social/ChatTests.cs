/*
 * Opens the world chat, which holds one message from others, sends a message and checks that it
 * comes back as a second row and as the manager's last common message.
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
	public class ChatTests
	{
		[Fact]
		public void TheWorldChatShowsWhatOthersWroteAndAMessageSentComesBack()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_chatButton"));
				// The start data puts exactly one message in the chat.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_CHAT && Ui.Live<ClanChatItemView>().Length == 1));

				Assert.True(EngineLoop.Type("_inputField", "Me, at dawn"));
				Assert.True(EngineLoop.Click("_sendMessageButton"));
				// Growing from one row to two shows that the sent message has come back.
				Assert.True(run.RunUntil(() => Ui.Live<ClanChatItemView>().Length == 2));
				Assert.Contains("sendChatMessage", run.Requests);
				Assert.Equal("Me, at dawn", run.Get<ChatManager>().CommonMessages.Last().text);
			}
		}
	}
}
