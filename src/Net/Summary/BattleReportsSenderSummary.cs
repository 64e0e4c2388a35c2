/*
 * Battle report sender: id, name, level, rating, clan, coords, premium flag.
 */
using Common.Data;

namespace Net.Summary
{
	public class BattleReportsSenderSummary
	{
		public int id;
		public string name;
		public int level;
		public int rating;
		public ClanInfoSummary clanInfo;
		public Point coords;
		public bool isPremium;
	}
}
