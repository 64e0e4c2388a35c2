/*
 * Chat sender data: id, name, level, moderator and premium flags, clan.
 */
using Net.Summary;

namespace Net
{
	public class SenderChatSummary
	{
		public int id;

		public string name;

		public int level;

		public bool isModerator;

		public bool isPremium;

		public ClanInfoSummary clanInfo;
	}
}
