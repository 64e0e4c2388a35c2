/*
 * Opens the attack report with id 1 from the mailbox and waits until the right-hand side's name is
 * filled. It then reads every shown text of the report view: both players' names, both bases'
 * coordinates and the clan name must be among them, with no exception logged from the report's
 * mediator.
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
	public class ReportSidesTests
	{
		/// <summary>The seeded attack report (player.json's mail) opened from the mailbox shows both its players, each at its base.</summary>
		[Fact]
		public void TheAttackReportShowsBothSidesWithTheirCoordinates()
		{
			using (var run = new StartRun())
			{
				var errors = 0;
				// Application.logMessageReceived is static, so the counter is removed in the
				// finally block and never counts a later test's logs.
				Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception && (text + stack).Contains("ReportAttackDefensePVPMediator")) errors++; };
				Application.logMessageReceived += log;
				try
				{
					Assert.True(run.ReachBase());
					var windows = run.Get<IWindowsManager>();
					Assert.True(EngineLoop.Click("_mailButton"));
					Assert.True(run.RunUntil(() => Ui.Live<PostWindowItemView>().Length == 2));
					var reports = run.Get<PostManager>().Reports;
					Assert.True(Ui.Click(Ui.Live<PostWindowItemView>().First(r => reports[r.Row].id == 1), "_button"));
					Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.REPORT_ATTACK_DEFENSE && Object.FindObjectOfType<ReportAttackDefensePVPView>() != null));
					var view = Object.FindObjectOfType<ReportAttackDefensePVPView>();
					// The report's details come from the server (mailGetReport); the two sides are filled from them.
					Assert.True(run.RunUntil(() => EngineLoop.Find("_rightAttackDefenceContainer/_name").GetComponent<UnityEngine.UI.Text>().text != ""));

					// GetComponentsInChildren skips inactive children by default, so only texts on
					// shown objects are compared.
					var texts = view.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToList();
					Assert.True(texts.Contains("Player") && texts.Contains("Rival"), string.Join(" | ", texts));
					Assert.Contains("x:350, y:700", texts);
					Assert.Contains("x:360, y:700", texts);
					Assert.Contains("Sea Wolves", texts);
					Assert.Equal(0, errors);
				}
				finally
				{
					Application.logMessageReceived -= log;
				}
			}
		}
	}
}
