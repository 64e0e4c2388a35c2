/*
 * Covers the support features reached from the HUD. The FAQ window shows a question key and opens
 * that question's answer. The support window sends a typed question, lists it under the player's
 * questions by topic, and opens its chat showing the text that was typed.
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
	public class SupportTests
	{
		[Fact]
		public void TheFaqShowsAQuestionsAnswer()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_faqButton"));
				// Both the window id and the view must be present before the question text is
				// read.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.FAQ && Object.FindObjectOfType<FaqWindowView>() != null));
				ShopRun.Settle(run, 100);

				// The first listed question is the resources question, shown as its key.
				Assert.Equal("faq_q_resources", EngineLoop.Find("_questionName").GetComponent<UnityEngine.UI.Text>().text);
				Assert.True(EngineLoop.Click("_quectionButton"));

				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.FAQ_ANSWER
					&& Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(text => text.text == "faq_a_resources")));
			}
		}

		[Fact]
		public void AQuestionAskedOfSupportIsListedAndItsChatShown()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				// The design's support server URL must start with the local test server's prefix,
				// so the support calls below reach the test host.
				Assert.StartsWith("http://127.0.0.1:", (string)run.Server.Design["initialization"]["supportServerUrl"]);
				Assert.True(EngineLoop.Click("_menuButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_helpButton/_button")));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.SUPPORT_WINDOW && EngineLoop.Find("_topicInput") != null));
				ShopRun.Settle(run, 100);

				Assert.True(EngineLoop.Type("_topicInput", "Resources"));
				Assert.True(EngineLoop.Type("_questionInput", "Where is my wood?"));
				// Send and the switch to the player's questions are clicked without waiting in
				// between. Only the list's item is polled for.
				Assert.True(EngineLoop.Click("_sendButton"));
				Assert.True(EngineLoop.Click("_myQuestionButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_itemPrefab(Clone)") != null));
				// The topic typed above comes back on the listed question.
				Assert.Equal("Resources", EngineLoop.Find("_itemPrefab(Clone)/_questionTopic").GetComponent<UnityEngine.UI.Text>().text);

				Assert.True(EngineLoop.Click("_itemPrefab(Clone)"));
				// The chat is found by a Text holding the exact question typed earlier.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.SUPPORT_QUESTION_CHAT_WINDOW
					&& Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(text => text.text == "Where is my wood?")));
			}
		}
	}
}
