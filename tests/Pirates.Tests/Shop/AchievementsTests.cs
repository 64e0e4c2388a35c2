/*
 * Opens the achievements window from the base and waits for its four rows. It lets the window run
 * on, then claims the first row's reward. Before the claim, that row shows its reward button and
 * hides its progress. After the claim, the row stays active with its progress shown and the button
 * hidden.
 */
using System.Linq;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class AchievementsTests
	{
		[Fact]
		public void TheAchievementsWindowShowsItsEntriesAndAClaimMovesTheFirstToItsNextLevel()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_achievementButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_scrollWrapper") != null && EngineLoop.Find("_scrollWrapper").transform.childCount == 4));
				// Lets the window run on before its rows are read.
				ShopRun.Settle(run, 100);
				var first = EngineLoop.Find("_scrollWrapper").transform.GetChild(0);
				Assert.True(first.Find("RewardButtonPanel").gameObject.activeSelf);
				Assert.False(first.Find("_rewardProgresss").gameObject.activeSelf);

				Assert.True(EngineLoop.Click("_scrollWrapper/AchievementItem(Clone)/RewardButtonPanel/_getRewardButton"));

				Assert.True(run.RunUntil(() => EngineLoop.Find("_scrollWrapper").transform.GetChild(0).Find("_rewardProgresss").gameObject.activeSelf));
				// The row is read again from the scroll wrapper after the claim instead of reusing
				// the earlier reference.
				first = EngineLoop.Find("_scrollWrapper").transform.GetChild(0);
				Assert.False(first.Find("RewardButtonPanel").gameObject.activeSelf);
				Assert.True(first.gameObject.activeSelf);
			}
		}
	}
}
