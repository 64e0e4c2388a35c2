/*
 * Covers three kinds of notification. The HUD bubbles count unread news and quests not yet
 * started. A toast appears when a quest is finished. The night mode is chosen in the local
 * notification settings window.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI;
using Pirates.UI.Notification;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class NotificationsTests
	{
		/// <summary>
		/// A bubble counts as shown when its _background child is active. The bubble object itself
		/// may stay on while its count is hidden.
		/// </summary>
		private static bool Shown(NotificationBubbleComponentView bubble)
		{
			return bubble.transform.Find("_background").gameObject.activeSelf;
		}

		[Fact]
		public void TheHudBadgesCountUnreadNewsAndQuestsNotStarted()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var hud = Object.FindObjectOfType<BaseHudTopView>();
				Assert.True(run.RunUntil(() => Shown(hud.UnreadNewsBubbleView) && Shown(hud.NotStartedQuestBubbleView)));

				// Adding the same item id already read clears the unread count, and the bubble
				// follows in the same call, so no polling is needed.
				run.Get<NewsManager>().AddNews(new[] { new global::Net.NewSummary { id = 1, isRead = true } });
				Assert.False(Shown(hud.UnreadNewsBubbleView));
			}
		}

		[Fact]
		public void AFinishedQuestIsToldByAToast()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_taskButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_usualQuestsView/_container/QuestItem(Clone)/_performButton") != null));
				ShopRun.Settle(run, 100);
				Assert.True(EngineLoop.Click("_usualQuestsView/_container/QuestItem(Clone)/_performButton"));

				// Matches only cloned toast items, so the prefab's template is not counted, and
				// looks for the toast whose title carries the finished-quest key.
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<NotificationItemView>()
					.Any(item => item.name.EndsWith("(Clone)") && item.transform.Find("_title").GetComponent<UnityEngine.UI.Text>().text == "notif_39")));
			}
		}

		[Fact]
		public void TheNightModeIsChosenInTheLocalNotificationSettings()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_menuButton"));
				// Polled until it succeeds, because the settings entry appears only after the menu
				// has opened.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_settingsButton/_button")));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_pushSettingsButton") != null));
				ShopRun.Settle(run, 100);
				Assert.True(EngineLoop.Click("_pushSettingsButton"));

				// Waits for more than one settings group row, so the MainModes/OnlyText path
				// belongs to a row that has been filled in.
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.LOCAL_NOTIFICATION_SETTINGS
					&& Object.FindObjectsOfType<NotificationSettingsGroupItemView>().Length > 1));
				ShopRun.Settle(run, 100);

				Assert.True(EngineLoop.Click("MainModes/OnlyText"));
				// The manager is updated within the click itself.
				Assert.Equal(GroupMode.ONLY_TEXT, run.Get<LocalNotificationSettingsManager>().NightGroupSettings);
			}
		}
	}
}
