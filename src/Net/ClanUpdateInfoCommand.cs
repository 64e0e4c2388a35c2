/*
 * Declares the ClanUpdateInfoSummary payload (join type, required rating, region, description) and
 * forwards each non-null one to ClanManager.UpdateClanInfo.
 */
using Net;
using Pirates.Managers;
using UnityEngine;

namespace Net
{
	public class ClanUpdateInfoSummary
	{
		public ClanType joinType;
		public int requiredRating;
		public string region;
		public string description;
	}


	public class ClanUpdateInfoCommand : INetCommand, INetCommand<ClanUpdateInfoSummary>
	{
		[Injection.Inject]
		PlayerProfile _playerProfile;

		[Injection.Inject]
		ClanManager _clanManager;

		public ClanUpdateInfoCommand()
		{
		}

		public void Execute(ClanUpdateInfoSummary data)
		{
			// A null summary returns before the clan manager is called.
			if (data == null)
			{
				return;
			}
			
			_clanManager.UpdateClanInfo(data);
		}
	}
}
