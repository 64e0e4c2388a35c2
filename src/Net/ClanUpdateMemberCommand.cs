/*
 * Declares the ClanUpdateMemberSummary payload and applies its newStatus value to the local
 * player's clan status through PlayerInfo.UpdateClanStatus.
 */
using Net;
using UnityEngine;

namespace Net
{
	public class ClanUpdateMemberSummary
	{
		public int newStatus;
		public int oldStatus;
		public string name;
	}

	public class ClanUpdateMemberCommand : INetCommand, INetCommand<ClanUpdateMemberSummary>
	{
		[Injection.Inject]
		PlayerProfile _playerProfile;

		public ClanUpdateMemberCommand()
		{
		}

		public void Execute(ClanUpdateMemberSummary data)
		{
			_playerProfile.PlayerInfo.UpdateClanStatus(data.newStatus);
		}
	}
}
