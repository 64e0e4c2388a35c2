/*
 * Sends a join request for the given clan to the server and finishes at once; a clan id of zero
 * sends nothing.
 */
using Injection;
using Net;

namespace Pirates.Managers.Actions
{
	public class ActionClanJoinRequest : ActionBase
	{
		[Inject]
		private ClanManager _clanManager;
		[Inject]
		private ServerRequest _serverRequest;
		private int _clanId;

		public ActionClanJoinRequest(int clanId)
		{
			_clanId = clanId;
		}

		public override bool Do()
		{
			if(_clanId == 0)
			{
				return true;
			}
			_serverRequest.clanJoinRequest(_clanId);
			return true;
		}
	}
}
