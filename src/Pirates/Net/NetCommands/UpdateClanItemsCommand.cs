/*
 * Passes the items of an UpdateClanItemsSummary to ClanManager.ParseClanItems, the same method
 * ClanItemsCommand uses. This is skipped when the summary is null or its ignore flag is set.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class UpdateClanItemsCommand : INetCommand, INetCommand<UpdateClanItemsSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public UpdateClanItemsCommand()
		{
		}

		public void Execute(UpdateClanItemsSummary data)
		{
            if (data != null && !data.ignore)
            {
                _clanManager.ParseClanItems(data.items);
            }
		}
	}
}
