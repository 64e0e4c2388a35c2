/*
 * Sender of a chat battle report: id, name, level and short clan info.
 */
using Common.Data;
using Net.Summary;

namespace Net
{
	public class ChatBattleSenderSummary
	{
		public int id;

		public string name;

		public int level;

		public ClanShortInfoSummary clanInfo;
	}
}
