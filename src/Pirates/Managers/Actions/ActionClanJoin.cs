/*
 * Sends a join request for a clan and waits for the outcome instead of finishing in Do. It closes
 * the current window, then listens both for the player's clan id changing and for a join error. A
 * join error completes with failure; a clan id change completes with success. If the change
 * arrives within 15 unscaled seconds of the request, the clan window is also queued to open.
 */
using Injection;
using Managers;
using Net;
using Pirates.Types;
using Pirates.UI;
using UI;

namespace Pirates.Managers.Actions
{
	public class ActionClanJoin : ActionBase
	{
		private const float TimeDelay = 15;

		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private IWindowsManager _windowManager;
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private TimerManager _timer;
		[Inject]
		private ClanManager _clanManager;

		private int _clanId;
		private float _timeStart;

		public ActionClanJoin(int clanId)
		{
			_clanId = clanId;
		}

		public override bool Do()
		{
			// A clan id of zero sends nothing and finishes at once.
			if(_clanId == 0)
			{
				return true;
			}
			_serverRequest.clanJoin(_clanId);
			_windowManager.Close(_windowManager.CurrentWindow, true);
			_playerProfile.PlayerInfo.CLAN_ID += ClanIdHandler;
			_clanManager.JOIN_ERROR += JoinErrorHandler;
			_timeStart = _timer.UnscaladeTime;
		
			return false;
		}

		private void JoinErrorHandler()
		{
			Complete(false);
		}

		private void ClanIdHandler(int clanId)
		{
			_playerProfile.PlayerInfo.CLAN_ID -= ClanIdHandler;
			if(_timer.UnscaladeTime - _timeStart < TimeDelay)
			{
				AddAction(new ActionOpenClanWindow());
			}
			Complete(true);
		}

	    public override void Dispose()
	    {
	        base.Dispose();
			_playerProfile.PlayerInfo.CLAN_ID -= ClanIdHandler;
			_clanManager.JOIN_ERROR -= JoinErrorHandler;
	    }
	}
}
