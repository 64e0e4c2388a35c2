using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class MailTests
	{
		[Fact]
		public void AReportOpensFromTheMailboxAndADeletedOneLeavesTheServer()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_mailButton"));
				Assert.True(run.RunUntil(() => Ui.Live<PostWindowItemView>().Length == 2));

				var rows = Ui.Live<PostWindowItemView>();
				var reports = run.Get<PostManager>().Reports;
				var attack = rows.First(r => reports[r.Row].id == 1);
				Assert.True(Ui.Click(attack, "_button"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.REPORT_ATTACK_DEFENSE && Object.FindObjectOfType<ReportAttackDefensePVPView>() != null));
				Assert.Contains("mailGetReport", run.Requests);
				Assert.True(run.RunUntil(() => run.Requests.Contains("mailReadReports")));

				windows.Close(WindowId.REPORT_ATTACK_DEFENSE, true);
				Assert.True(run.RunUntil(() => windows.CurrentWindow != WindowId.REPORT_ATTACK_DEFENSE));
				if (windows.CurrentWindow != WindowId.POST)
				{
					Assert.True(EngineLoop.Click("_mailButton"));
				}
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.POST && Ui.Live<PostWindowItemView>().Length == 2));
				var spy = Ui.Live<PostWindowItemView>().First(r => reports[r.Row].id == 2);
				Assert.True(Ui.Click(spy, "_toggle"));
				Assert.True(EngineLoop.Click("_deleteButton"));
				Assert.True(run.RunUntil(() => Ui.Live<PostWindowItemView>().Length == 1 && run.Server.Player["mail"]["reports"].Count() == 1));
				Assert.Equal(1L, (long)run.Server.Player["mail"]["reports"][0]["id"]);
			}
		}

		[Fact]
		public void TheSystemTabShowsTheSystemMailAndReadMarksItRead()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_mailButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<PostWindowView>() != null));
				Assert.True(EngineLoop.Click("_systemButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<PostWindowView>().SystemTab.gameObject.activeSelf && Ui.Live<PostWindowItemView>().Length == 1));
				Assert.Equal(1, run.Get<PostManager>().UnreadSystemMessages);

				Assert.True(EngineLoop.Click("_selectAllButton"));
				Assert.True(EngineLoop.Click("_readButton"));
				Assert.True(run.RunUntil(() => (bool)run.Server.Player["mail"]["system"][0]["isRead"]));
				Assert.Equal(0, run.Get<PostManager>().UnreadSystemMessages);
			}
		}
	}
}
