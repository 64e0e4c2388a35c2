/*
 * Builds a battle participant from DetailedPlayerInfo. A null info gives an NPC with default
 * values. Otherwise it gives a user with the player's id, level, name, premium flag, rating and
 * clan.
 */
using JetBrains.Annotations;
using Pirates.Net.Summary;

namespace Locations.Logics
{
	public class BattleMember
	{
		public BattleMember([CanBeNull] DetailedPlayerInfo info)
		{
			Type = ((info == null) ? BattleMemeberType.Npc : BattleMemeberType.User);
			if (info != null)
			{
				Id = info.id;
				Level = info.level;
				Name = info.name;
				IsPremium = info.isPremium;
				// ClanInfo is created even when info.clanInfo is null, and then holds empty
				// values. HasClan is true only for a non-null clan with a non-zero id.
				ClanInfo = new ClanBattleMember(info.clanInfo);
				HasClan = info.clanInfo != null && info.clanInfo.id != 0;
				Rating = info.rating;
			}
		}

		public int Id { get; private set; }

		public int Level { get; private set; }

		public int CcLevel { get; private set; }

		public string Name { get; private set; }

		public ClanBattleMember ClanInfo { get; private set; }

		public BattleMemeberType Type { get; private set; }

		public bool IsPremium { get; private set; }

		public bool HasClan { get; private set; }

		public bool IsNpc => Type == BattleMemeberType.Npc;

		public bool IsUser => Type == BattleMemeberType.User;

		public int Rating { get; private set; }
	}
}
