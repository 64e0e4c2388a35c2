/*
 * Payload shape for battle reports: a single array of report entries.
 */
using Analytics;
using Pirates.Managers;
using MVC.Initializations;
using Net.Summary;
using Locations;
using Injection;

namespace Net.NetCommands
{
	public class BattleReportsSummary
	{
		public BattleReportsSummaryComponent[] reports;
	}
}
