/*
 * Clears the local player's clan info when an exclusion names the local player. Exclusions of any
 * other member change nothing here.
 */
using Net;
using UnityEngine;

namespace Net
{
	public class ClanExcludeMemberSummary
	{
		public int id;
		public string name;
	}

	public class ClanExcludeMemberCommand : INetCommand, INetCommand<ClanExcludeMemberSummary>
	{
		[Injection.Inject]
		PlayerProfile _playerProfile;

		public ClanExcludeMemberCommand()
		{
		}

		public void Execute(ClanExcludeMemberSummary data)
		{
			if (data == null)
			{
				return;
			}

			// The excluded id is compared with the local UserId. On a match, the clan info is
			// replaced by a new, empty UserClanInfoSummary.
			if (_playerProfile.PlayerInfo.UserId == data.id)
			{
				_playerProfile.PlayerInfo.SetClanInfo(new UserClanInfoSummary());
			}
		}
	}
}
