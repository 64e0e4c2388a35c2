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
		/// <summary>The first row of the shown link window (the rows stand in the order the window lists them).</summary>
		private static T FirstRow<T>() where T : AuthItemView
		{
			return Ui.Live<T>().Where(row => row.transform.parent.name == "_containerTransform").OrderBy(row => row.transform.GetSiblingIndex()).First();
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
				EngineLoop.RunFrames(2);

				Assert.True(Ui.Click(FirstRow<AuthItemView>(), "LinkButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.AUTH_SELECT_SERVICE && Ui.Live<AuthItemServiceView>().Any(row => row.transform.parent.name == "_containerTransform")));
				EngineLoop.RunFrames(2);

				Assert.True(Ui.Click(FirstRow<AuthItemServiceView>(), "ServiceLinkButton"));
				Assert.True(run.RunUntil(() => Ui.Live<ConfirmationWindowView>().Length == 1));
				Assert.DoesNotContain("bindFacebookAccount", run.Requests);
				Assert.False(run.Get<Integration.LinkedPlatformManager>().FacebookLinked);
			}
		}
	}
}
