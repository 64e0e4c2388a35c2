/*
 * Collects the details of one report: location, failure type, both side ids, items, per-player
 * data, NPC data and the spy result.
 */
using Common.Data;
using Pirates.Net.Summary;
using Pirates.Types;

namespace Net.Summary {
	public class DetailedReport {
		public LocationReportData location;
		public ReportFailureType failure;
		public int initiatorId;
		public int opponentId;
		public ItemLevelCount[] items;
		public PlayerReportData[] players;
		public NpcData npc;
		public SpyResult spyResult;
	}
}
