/*
 * Battle report details: rating, stars, percent, replay and revenge flags, fight type, sender,
 * items, units, spells, clan castle use, heroes, bonuses.
 */
using Common.Data;

namespace Net.Summary
{
	public class ReportsSummary
	{
		public int rating;
		public int stars;
		public int percent;
		public bool alreadyReplay;
		public bool alreadyRevenge;
		public int fightType;
		public BattleReportsSenderSummary sender;
		public ItemCount[] items;
		public IdLevelCount[] units;
		public IdLevelCount[] spells;
		public bool clanCastleUsed;
		public IdExperience[] heroes;
		public int[] bonuses;
	}
}
