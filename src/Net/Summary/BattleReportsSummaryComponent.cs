/*
 * One battle report list entry: id, type, time, read flag and details.
 */
using Common.Data;

namespace Net.Summary
{
	public class BattleReportsSummaryComponent
	{
		public int id;

		public int type;

		public int time;

		public bool isRead;

		public ReportsSummary report;
	}
}
