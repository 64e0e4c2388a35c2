/*
 * Drives the base HUD's gift features end to end. Each test opens a StartRun, reaches the base,
 * clicks named scene objects through EngineLoop, and polls with RunUntil until the client's
 * managers, its UI and the server's player record agree. The daily reward is checked for a single
 * claim, a vanishing button, and the capped reward of a day past the series table. The captain's
 * chest is checked for its opening request, its reward count and countdown, and for closing its
 * popup while the countdown runs.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	/// <summary>
	/// The Engine collection keeps these tests from running in parallel with the other tests that
	/// share the same engine and scene.
	/// </summary>
	[Collection("Engine")]
	public class GiftsTests
	{
		[Fact]
		public void TheDailyRewardIsTakenOnceFromTheHudAndItsButtonGoes()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var gifts = run.Get<GiftsManager>();
				// Waits for both the manager's flag and the HUD button, so the click below finds
				// an object to press.
				Assert.True(run.RunUntil(() => gifts.IsAvailableDailyGift && EngineLoop.Find("_dailyGiftButton") != null));

				Assert.True(EngineLoop.Click("_dailyGiftButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<DailyRewardUpPopupView>() != null));
				Assert.True(EngineLoop.Click("_btnGetReward"));

				Assert.True(run.RunUntil(() => run.Requests.Contains("connectionSeriesTakeRewards")));
				// This is checked once, without polling, because the take-rewards request has
				// already gone out by now.
				Assert.False(gifts.IsAvailableDailyGift);
				Assert.True(run.RunUntil(() => EngineLoop.Find("_dailyGiftButton") == null || !EngineLoop.Find("_dailyGiftButton").activeInHierarchy));
				// The 510 beside gems + 10 in the next test puts the server's starting count of
				// item 1 at 500, so this first day's reward is 5.
				Assert.True(run.RunUntil(() => run.Server.ItemCount(1) == 505));
			}
		}

		[Fact]
		public void ADayPastTheSeriesTableGivesTheLastDaysReward()
		{
			using (var run = new StartRun())
			{
				// Set before ReachBase so the client signs in with the series already on day 5.
				run.Server.Player["connectionSeries"]["day"] = 5;
				Assert.True(run.ReachBase());
				// Read after sign-in, so the check further down measures only what this reward
				// adds.
				var gems = run.Get<ItemManager>().UserStorage.GetItemValue(1, 1);
				Assert.True(run.RunUntil(() => run.Get<GiftsManager>().IsAvailableDailyGift));

				Assert.True(EngineLoop.Click("_dailyGiftButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<DailyRewardUpPopupView>() != null));
				// The spaces around 5 keep a number such as 15 or 50 from passing as day 5.
				Assert.Contains(" 5 ", EngineLoop.Find("_txtRewardHeader").GetComponent<UnityEngine.UI.Text>().text);
				Assert.True(EngineLoop.Click("_btnGetReward"));

				Assert.True(run.RunUntil(() => run.Get<ItemManager>().UserStorage.GetItemValue(1, 1) == gems + 10));
				Assert.True(run.RunUntil(() => run.Server.ItemCount(1) == 510));
			}
		}

		[Fact]
		public void TheCaptainsChestOpensWhenItsTimeHasComeAndThenCountsDown()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var gifts = run.Get<GiftsManager>();

				Assert.True(EngineLoop.Click("_captainsChestButton"));
				// Opening the chest sends its request before any popup button appears, so the
				// request is waited for first.
				Assert.True(run.RunUntil(() => run.Requests.Contains("openLuckyChest")));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_btnGetReward") != null && EngineLoop.Find("_btnGetReward").activeInHierarchy));
				Assert.Equal("100", EngineLoop.Find("_txtObjectsCount").GetComponent<UnityEngine.UI.Text>().text);
				// The server's count of item 6 is read right away, once the reward button is
				// showing.
				Assert.Equal(1100, run.Server.ItemCount(6));
				// The countdown starts only after the chest has opened.
				Assert.True(run.RunUntil(() => gifts.CaptainChestRemainingTime > 0));

				Assert.True(EngineLoop.Click("_btnGetReward"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<CaptainChestUpPopupView>() == null || !Object.FindObjectOfType<CaptainChestUpPopupView>().gameObject.activeInHierarchy));
			}
		}

		[Fact]
		public void TheCaptainsChestWhileItCountsDownClosesWithItsCloseButton()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var gifts = run.Get<GiftsManager>();
				Assert.True(EngineLoop.Click("_captainsChestButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_btnGetReward") != null && EngineLoop.Find("_btnGetReward").activeInHierarchy));
				Assert.True(EngineLoop.Click("_btnGetReward"));
				// Waits for the countdown and for the first popup to be gone, so the next click
				// opens the popup in its counting-down state.
				Assert.True(run.RunUntil(() => gifts.CaptainChestRemainingTime > 0 && Object.FindObjectOfType<CaptainChestUpPopupView>() == null));

				Assert.True(EngineLoop.Click("_captainsChestButton"));
				// The path names the popup's clone, so a _btnClose from another window is not
				// clicked by mistake.
				Assert.True(run.RunUntil(() => EngineLoop.Find("CaptainChestUpPopup(Clone)/_btnClose") != null && EngineLoop.Find("CaptainChestUpPopup(Clone)/_btnClose").activeInHierarchy));
				Assert.True(EngineLoop.Click("CaptainChestUpPopup(Clone)/_btnClose"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<CaptainChestUpPopupView>() == null));
			}
		}
	}
}
