/*
 * Hands a name change result to ChangeNameManager and, for a clan name change, copies the new name
 * onto the injected PlayerInfo.
 */
using MVC.Initializations;
using Net;
using UnityEngine;
using Injection;
using Net.Summary;
using Pirates;

namespace Pirates.Net.NetCommands
{
	public sealed class ChangeNameCommand : INetCommand, INetCommand<ChangeNameSummary>
	{
		[Inject]
		private ChangeNameManager _changeNameManager;

		[Inject]
		private PlayerInfo _playerInfo;

		public void Execute (ChangeNameSummary data)
		{
			_changeNameManager.Parse(data);
			// Parse receives the data before this null check, so a null summary still reaches it.
			if(data != null && data.type == ChangeNameType.ClanName)
			{
				_playerInfo.ClanName = data.currentName;
			}
		}
	}
}
