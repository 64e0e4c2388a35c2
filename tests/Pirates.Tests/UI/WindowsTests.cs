/*
 * Opens the mailbox window by its HUD button and through the window manager with a tab index, then
 * checks which tab the PostWindowView shows.
 */
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.UI
{
	/// <summary>
	/// Shares the "Engine" xUnit collection with the other engine tests, so they never run in
	/// parallel.
	/// </summary>
	[Collection("Engine")]
	public class WindowsTests
	{
		[Fact]
		public void TheHudsMailButtonOpensTheMailboxOnItsReportsTabAndItCloses()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_mailButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.POST && Object.FindObjectOfType<PostWindowView>() != null));

				var view = Object.FindObjectOfType<PostWindowView>();
				Assert.False(string.IsNullOrEmpty(view.TitleLabel));
				// Without window data the mailbox must open on reports, with the system tab
				// hidden.
				Assert.True(view.ReportsTab.gameObject.activeSelf);
				Assert.False(view.SystemTab.gameObject.activeSelf);

				// Closing is asked of the manager directly, and the test waits until POST leaves
				// the window slot.
				windows.Close(WindowId.POST, true);
				Assert.True(run.RunUntil(() => windows.CurrentWindow != WindowId.POST));
			}
		}

		[Fact]
		public void AWindowOpenedOnATabShowsThatTab()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();

				// TabIndex 2 must select the system tab and hide the reports tab.
				windows.Open(WindowId.POST, new Pirates.UI.WindowsData.PostWindowWindowData { TabIndex = 2 });
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<PostWindowView>() != null));

				var view = Object.FindObjectOfType<PostWindowView>();
				Assert.True(view.SystemTab.gameObject.activeSelf);
				Assert.False(view.ReportsTab.gameObject.activeSelf);
			}
		}
	}
}
