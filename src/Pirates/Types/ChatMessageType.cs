/*
 * Integer codes 0 to 10 tagging chat entries: system and plain messages, clan membership and role
 * events, troop reinforcement, and attack and defence reports.
 */
namespace Pirates.Types
{
	public class ChatMessageType
	{
		public const int SystemMessage = 0;
		public const int ChatMessage = 1;
		public const int ClanRequest = 2;
		public const int JoinTheClan = 3;
		public const int LeaveClan = 4;
		public const int KickMember = 5;
		public const int ClanRolePromoted = 6;
		public const int ClanRoleDemoted = 7;
		public const int TroopReinforcement = 8;
		public const int AttackReport = 9;
		public const int DefenceReport = 10;
	}
}
