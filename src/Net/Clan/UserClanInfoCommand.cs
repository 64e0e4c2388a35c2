/*
 * Stores the clan info summary on the player's profile, then requests that clan's details by its
 * id through ServerRequest.clanInfo.
 */
using Net;
using Net.Clan;
using UnityEngine;

namespace Net.Clan
{
	public class UserClanInfoCommand : INetCommand, INetCommand<UserClanInfoSummary>
	{
		[Injection.Inject]
		PlayerProfile _playerProfile;

		[Injection.Inject]
		ServerRequest _serverRequest;

		public UserClanInfoCommand()
		{
		}

		public void Execute(UserClanInfoSummary data)
		{
			_playerProfile.PlayerInfo.SetClanInfo(data);
			_serverRequest.clanInfo(data.id);
		}
	}
}
