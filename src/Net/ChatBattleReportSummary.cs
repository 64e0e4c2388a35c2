/*
 * Chat battle report data: replay flag, stars, percent, result, id, rating, sender.
 */
using Common.Data;
using Net.Summary;

namespace Net
{
	public class ChatBattleReportSummary
	{
		public bool alreadyReplay;

		public int stars;

		public int percent;

		public int result;

		public int id;

		public int rating;

		public ChatBattleSenderSummary sender;
	}
}
