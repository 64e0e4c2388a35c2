/*
 * Describes one side in a report: its side type, rating change, player, hero, units and buff ids.
 */
using Net.Summary;
using Pirates.Types;

namespace Pirates.Net.Summary {
	public class PlayerReportData {
		public ReportSideType side;
		public int userRatingChange;
		public DetailedPlayerInfo user;
		public HeroReportData hero;
		public ItemReportInfo[] units;
		public int[] buffs;
	}
}
