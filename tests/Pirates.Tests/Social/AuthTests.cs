/*
 * Walks the account link and recovery windows opened from the HUD down to choosing Facebook.
 * Sign-in fails in the test, so each test ends with one confirmation window and no account linked.
 * Row picks the window's live rows by their container and orders them by sibling index, so a test
 * can press the first or second row.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class AuthTests
	{
		/// <summary>A row of the shown link window (the rows stand in the order the window lists them).</summary>
		private static T Row<T>(int index = 0) where T : AuthItemView
		{
			// Only rows under _containerTransform count, which leaves out templates. ElementAt
			// throws when there are fewer rows than the index.
			return Ui.Live<T>().Where(row => row.transform.parent.name == "_containerTransform").OrderBy(row => row.transform.GetSiblingIndex()).ElementAt(index);
		}

		private static T FirstRow<T>() where T : AuthItemView
		{
			return Row<T>();
		}

		[Fact]
		public void SavingTheBaseToFacebookFromTheHudShowsThatSignInFailed()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_gameCenterButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.AUTH_LINK_RECOVERY && Ui.Live<AuthItemView>().Any(row => row.transform.parent.name == "_containerTransform")));
				// Two frames let the rows finish setting up before their buttons are invoked.
				EngineLoop.RunFrames(2);

				Assert.True(Ui.Click(FirstRow<AuthItemView>(), "LinkButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.AUTH_SELECT_SERVICE && Ui.Live<AuthItemServiceView>().Any(row => row.transform.parent.name == "_containerTransform")));
				EngineLoop.RunFrames(2);

				Assert.True(Ui.Click(FirstRow<AuthItemServiceView>(), "ServiceLinkButton"));
				// The single confirmation window reports the failed sign-in.
				Assert.True(run.RunUntil(() => Ui.Live<ConfirmationWindowView>().Length == 1));
				// Since sign-in failed, the account was never bound on the server.
				Assert.DoesNotContain("bindFacebookAccount", run.Requests);
				Assert.False(run.Get<Integration.LinkedPlatformManager>().FacebookLinked);
			}
		}

		/// <summary>Recovering a base from Facebook signs in too, and fails the same way. (The play service's rows do nothing
		/// here: the code chooses Google Play or Game Center on Android or iOS only.)</summary>
		[Fact]
		public void RecoveringABaseFromFacebookShowsThatSignInFailed()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_gameCenterButton"));
				// At least two rows are needed, because the second row (index 1) is the recovery
				// entry.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.AUTH_LINK_RECOVERY && Ui.Live<AuthItemView>().Count(row => row.transform.parent.name == "_containerTransform") >= 2));
				EngineLoop.RunFrames(2);

				Assert.True(Ui.Click(Row<AuthItemView>(1), "LinkButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.AUTH_RECOVERY_SELECT_SERVICE && Ui.Live<AuthItemServiceView>().Any(row => row.transform.parent.name == "_containerTransform")));
				EngineLoop.RunFrames(2);

				Assert.True(Ui.Click(FirstRow<AuthItemServiceView>(), "ServiceLinkButton"));
				Assert.True(run.RunUntil(() => Ui.Live<ConfirmationWindowView>().Length == 1));
				var links = run.Get<Integration.LinkedPlatformManager>();
				// Neither Facebook nor the play service is recorded as linked after the failed
				// recovery.
				Assert.False(links.FacebookLinked || links.PlayServiceLinked);
			}
		}
	}
}
