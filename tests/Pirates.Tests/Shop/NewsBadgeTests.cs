/*
 * Checks that reading the only unread news item, from the news list window, hides the HUD's unread
 * badge.
 */
using System.Linq;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class NewsBadgeTests
	{
		/// <summary>
		/// The badge counts as shown when its background object is active.
		/// </summary>
		private const string Badge = "_unreadNewsBubbleView/_background";

		[Fact]
		public void ReadingTheLastUnreadNewsHidesTheHudBadge()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(run.RunUntil(() => EngineLoop.Find(Badge).activeSelf && EngineLoop.Find("_unreadNewsBubbleView/_text").GetComponent<UnityEngine.UI.Text>().text == "1"));

				Assert.True(EngineLoop.Click("_newsButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<NewsItemView>() != null));
				// Lets the list's rows finish their setup before a row's button is clicked.
				ShopRun.Settle(run, 100);
				Assert.True(EngineLoop.Click("Start/WINDOWS/26.NewsListWindow(Clone)/_itemWraper/_newsItemPrefab(Clone)/_newsButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("readNews")));

				// Checked at once: by the time the readNews request is sent, the badge has already
				// been turned off.
				Assert.False(EngineLoop.Find(Badge).activeSelf);
			}
		}
	}
}
