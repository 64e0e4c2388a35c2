/*
 * Sends a message from the chat window, closes the window, and checks that the HUD's chat preview
 * shows the whole message text in one of its rows.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Social
{
	/// <summary>The HUD's chat preview: the last lines of the chat, each fitted to its row.</summary>
	[Collection("Engine")]
	public class ChatPreviewTests
	{
		[Fact]
		public void AMessageSentShowsWholeInTheHudsChatPreview()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_chatButton"));
				// Typing is part of the polled condition, so it is retried until the input field
				// exists.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_CHAT && EngineLoop.Type("_inputField", "Me, at dawn")));
				Assert.True(EngineLoop.Click("_sendMessageButton"));
				// The close button is clicked only after the send request has been recorded.
				Assert.True(run.RunUntil(() => run.Requests.Contains("sendChatMessage") && EngineLoop.Click("26.ChatWindow(Clone)/_closeButton")));

				Assert.True(run.RunUntil(() => Ui.Live<BaseHudChatItemView>().Any(row => row.transform.Find("_messageText").GetComponent<Text>().text == "Me, at dawn")));
			}
		}
	}
}
