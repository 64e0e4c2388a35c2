/*
 * Drives the base's mailbox through the game's own buttons against the in-process server. A report
 * row opens its report window, reports and system mail are marked read and deleted, and each
 * report type must open its own window. Rows are found with Ui.Live and clicked with Ui.Click, and
 * each row's Row indexes PostManager.Reports, which ties a shown row to a report id. RunUntil
 * reads the server's player JSON under the server's lock, so the tests check both the screen and
 * what the server stores.
 */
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
				// The mail the run starts with holds two reports, with ids 1 and 2, and the
				// mailbox lists them on opening.
				Assert.True(run.RunUntil(() => Ui.Live<PostWindowItemView>().Length == 2));

				var rows = Ui.Live<PostWindowItemView>();
				var reports = run.Get<PostManager>().Reports;
				var attack = rows.First(r => reports[r.Row].id == 1);
				Assert.True(Ui.Click(attack, "_button"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.REPORT_ATTACK_DEFENSE && Object.FindObjectOfType<ReportAttackDefensePVPView>() != null));
				Assert.Contains("mailGetReport", run.Requests);
				// The read mark is waited for rather than asserted at once: mailGetReport is
				// already recorded when the window opens, but mailReadReports may come frames
				// later.
				Assert.True(run.RunUntil(() => run.Requests.Contains("mailReadReports")));

				windows.Close(WindowId.REPORT_ATTACK_DEFENSE, true);
				Assert.True(run.RunUntil(() => windows.CurrentWindow != WindowId.REPORT_ATTACK_DEFENSE));
				// Closing the report may leave another window current, so the mailbox is opened
				// again only when it is not the current one.
				if (windows.CurrentWindow != WindowId.POST)
				{
					Assert.True(EngineLoop.Click("_mailButton"));
				}
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.POST && Ui.Live<PostWindowItemView>().Length == 2));
				var spy = Ui.Live<PostWindowItemView>().First(r => reports[r.Row].id == 2);
				// The toggle selects only report 2 for the delete button, so report 1 must be the
				// one left on the server.
				Assert.True(Ui.Click(spy, "_toggle"));
				Assert.True(EngineLoop.Click("_deleteButton"));
				Assert.True(run.RunUntil(() => Ui.Live<PostWindowItemView>().Length == 1 && run.Server.Player["mail"]["reports"].Count() == 1));
				Assert.Equal(1L, (long)run.Server.Player["mail"]["reports"][0]["id"]);
			}
		}

		[Fact]
		public void TheSystemTabShowsTheSystemMailAndReadMarksItReadAndDeleteRemovesIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_mailButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<PostWindowView>() != null));
				Assert.True(EngineLoop.Click("_systemButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<PostWindowView>().SystemTab.gameObject.activeSelf && Ui.Live<PostWindowItemView>().Length == 1));
				// The one system message the run starts with is unread.
				Assert.Equal(1, run.Get<PostManager>().UnreadSystemMessages);

				Assert.True(EngineLoop.Click("_selectAllButton"));
				Assert.True(EngineLoop.Click("_readButton"));
				// After select all and read, the server's first system message turns read and the
				// manager's unread count falls from 1 to 0.
				Assert.True(run.RunUntil(() => (bool)run.Server.Player["mail"]["system"][0]["isRead"]));
				Assert.Equal(0, run.Get<PostManager>().UnreadSystemMessages);

				Assert.True(EngineLoop.Click("_selectAllButton"));
				Assert.True(EngineLoop.Click("_deleteButton"));
				Assert.True(run.RunUntil(() => !run.Server.Player["mail"]["system"].Any() && Ui.Live<PostWindowItemView>().Length == 0));
			}
		}
		[Fact]
		public void EachKindOfReportOpensInItsOwnWindow()
		{
			using (var run = new StartRun())
			{
				// Spy, reinforcement, help with resources, collect from a deposit, monster attack, and an attack that failed.
				var kinds = new[] { new[] { 4, 0 }, new[] { 8, 0 }, new[] { 12, 0 }, new[] { 11, 0 }, new[] { 6, 0 }, new[] { 1, 2 } };
				// Each pair in kinds is a report's type and state, and kinds, windowsOf and
				// viewsOf are parallel: index 5, type 1 with state 2, expects REPORT_UNSUCCESSFUL
				// and ReportUnsuccessfulView.
				var windowsOf = new[] { WindowId.REPORT_SPY, WindowId.REPORT_REINFORCEMENT, WindowId.REPORT_HELP_RESOURCES, WindowId.REPORT_RECOURCE_COLLECTED, WindowId.REPORT_NPC, WindowId.REPORT_UNSUCCESSFUL };
				var viewsOf = new[] { typeof(ReportSpyWindowView), typeof(ReportSendReinforcementView), typeof(ReportHelpResourcesWindowView), typeof(ReportCollectFromDepositView), typeof(ReportMonsterAttackView), typeof(ReportUnsuccessfulView) };
				// The server's reports are replaced before ReachBase, so the game signs in with
				// these six alone.
				var reports = (Newtonsoft.Json.Linq.JArray)run.Server.Player["mail"]["reports"];
				// The details are cloned before the list is cleared, since reports[0] no longer
				// exists after Clear.
				var details = reports[0]["details"].DeepClone();
				details["npc"] = Newtonsoft.Json.Linq.JToken.Parse("{\"id\": 1, \"level\": 0, \"initialHp\": 100, \"damage\": 20, \"normalHits\": 3, \"criticalHits\": 1}");
				// A monster is attacked by the hero: its report tells the hero's gains.
				details["players"][0]["hero"] = Newtonsoft.Json.Linq.JToken.Parse("{\"level\": 1, \"name\": \"Hero\", \"unitId\": 1, \"experience\": 10, \"expChange\": 5, \"hp\": 100, \"hpChange\": -10, \"energy\": 10, \"energyChange\": -1}");
				reports.Clear();
				for (var i = 0; i < kinds.Length; i++)
				{
					var report = Newtonsoft.Json.Linq.JToken.Parse("{\"time\": 60, \"isRead\": false, \"objectType\": 1, \"objectName\": \"Rival\", \"param\": 0}");
					report["id"] = i + 1;
					report["type"] = kinds[i][0];
					report["state"] = kinds[i][1];
					report["details"] = details.DeepClone();
					reports.Add(report);
				}
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var posted = run.Get<PostManager>().Reports;
				var failures = new System.Collections.Generic.List<string>();
				// Any exception whose text or stack mentions Report is kept rather than failing at
				// once, so every window is still opened and all failures are shown together at the
				// end.
				Application.logMessageReceived += (text, stack, type) =>
				{
					if (type == LogType.Exception && (text + stack).Contains("Report"))
					{
						failures.Add(text + stack);
					}
				};

				for (var i = 0; i < kinds.Length; i++)
				{
					if (windows.CurrentWindow != WindowId.POST)
					{
						Assert.True(EngineLoop.Click("_mailButton"));
					}
					Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.POST && Ui.Live<PostWindowItemView>().Length == kinds.Length));
					EngineLoop.RunFrames(2);
					var id = i + 1;
					// For i = 0 the row of report id 1, a type 4 report, is clicked and REPORT_SPY
					// is expected.
					Assert.True(Ui.Click(Ui.Live<PostWindowItemView>().First(r => posted[r.Row].id == id), "_button"));
					Assert.True(run.RunUntil(() => windows.CurrentWindow == windowsOf[id - 1]), "report kind " + kinds[id - 1][0] + " opened " + windows.CurrentWindow);
					// Closed once shown and filled (its preloader gone) and laid out, as a reader closes it: a window closed
					// in the tick between its filling and its layout leaves its layout pass to a view unloaded by the close.
					Assert.True(run.RunUntil(() => Object.FindObjectsOfType(viewsOf[id - 1]).Any(v => ((Component)v).gameObject.activeInHierarchy)
						&& !Ui.Live<Transform>().Any(t => t.name == "_preloader")));
					EngineLoop.RunFrames(5);
					windows.Close(windowsOf[id - 1], true);
					Assert.True(run.RunUntil(() => windows.CurrentWindow != windowsOf[id - 1]));
				}
				Assert.True(failures.Count == 0, string.Join("\n", failures));
			}
		}
	}
}
