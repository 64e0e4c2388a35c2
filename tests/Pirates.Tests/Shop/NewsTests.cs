/*
 * Follows one news item from the server to the reader. Once the news window is opened, the list is
 * fetched with getNews. Opening the single unread item shows its description key, drops the
 * manager's unread count to zero, and marks the item as read in the server's player record.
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
	public class NewsTests
	{
		[Fact]
		public void TheNewsListIsFetchedAndOpeningANewsReadsIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var news = run.Get<NewsManager>();
				// The start data holds exactly one unread news item.
				Assert.True(run.RunUntil(() => news.UnreadCount == 1));

				Assert.True(EngineLoop.Click("_newsButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<NewsItemView>() != null));
				Assert.Contains("getNews", run.Requests);

				// Gives the list rows time to settle before the nested button path is clicked.
				ShopRun.Settle(run, 100);
				Assert.True(EngineLoop.Click("Start/WINDOWS/26.NewsListWindow(Clone)/_itemWraper/_newsItemPrefab(Clone)/_newsButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<NewsWindowView>() != null));
				// Text shows localization keys as they are, so the description is compared as a
				// key.
				Assert.Equal("news_welcome_description", EngineLoop.Find("_description").GetComponent<UnityEngine.UI.Text>().text);
				Assert.True(run.RunUntil(() => run.Requests.Contains("readNews")));
				Assert.Equal(0, news.UnreadCount);
				// The server's own record changes only after it has handled readNews, so this is
				// polled.
				Assert.True(run.RunUntil(() => (bool)run.Server.Player["news"][0]["isRead"]));
			}
		}
	}
}
