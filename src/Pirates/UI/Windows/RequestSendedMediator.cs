/*
 * Builds the list of join requests the player has sent, taken from ClanManager.JoinRequests, for a
 * RequestClanView. Each row offers only Revoke. Show rebuilds the whole list and subscribes to
 * REVOKE_REQUEST, whose handler runs Show again, so the list is rebuilt after each revoke. A
 * Revoke click does not revoke directly: it looks the request up by clan id and opens a
 * confirmation popup with the clan's id, icon and name. An Info click queues an action that opens
 * the clan info window.
 */
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Utilities;
using Records.Initialization;
using Utilities;

namespace Pirates.UI.Windows
{

	public class RequestSendedMediator : IClanTabMediator
	{
		[Inject] private LocalizationManager _localization;
		[Inject] private GerbManager _gerbManager;
		[Inject] private TimeFormat _timeFormat;
		[Inject] private ClanManager _clanManager;
		[Inject] private RegionRecordMap _regionMap;
		[Inject] private TimerManager _timer;
		[Inject] private ActionManager _actionManager;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private RegionRecordMap _regionRecordMap;
		/// <summary>
		/// Used only to open the revoke confirmation popup.
		/// </summary>
		[Inject] private IWindowsManager _windowsManager;

		private RequestClanView _view;

		public RequestSendedMediator(RequestClanView view)
		{
			_view = view;
			_view.INFO += InfoHanlder;
			_view.REVOKE += RevokeHandler;
		}

		#region IClanTabMediator implementation

		public WindowData WindowData { get; set; }

		public void Initialize()
		{

		}

		/// <summary>
		/// Localized labels are fetched on every call. Null requests and requests without a
		/// receiver produce no row, and an empty request list yields an empty list plus the Warning
		/// text.
		/// </summary>
		public void Show()
		{
			var content = new RequestTabEntity();
			content.Warning = _localization.Get(UIText.NoInvites);
			var list = new System.Collections.Generic.List<RequestItemEntity>();
			content.List = list;
			var revoke = _localization.Get("clan_withdraw");
			var power = _localization.Get("power") + ":";
			var regionTitle = _localization.Get("clan_region_select") + ":";
			var memberTitle = _localization.Get("clan_players") + ":";
			for(int i = 0; i < _clanManager.JoinRequests.Count; i++)
			{
				var clanRequest = _clanManager.JoinRequests[i];
				if(clanRequest == null || clanRequest.receiver == null)
				{
					continue;
				}
				var info = clanRequest.receiver;
				var entity = new RequestItemEntity();
				entity.Accept = string.Empty;
				entity.Reject = string.Empty;
				entity.Revoke = revoke;

				entity.ClanId = info.id;
				entity.Name = info.name;
				entity.PowerTitle = power;
				entity.Power = info.rating + "";
				entity.RegionTitle = regionTitle;
				entity.Region = _localization.Get(_regionMap.GetNameByKey(info.region));
				entity.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(info.region));
				entity.MemberTitle = memberTitle;
				// Example: 8 members with MaxClanMembers 30 shows "8/30".
				entity.Member = info.membersCount + "/" + _clanManager.MaxClanMembers;
				// Same offset as the inbox: request time plus the truncated unscaled timer value.
				entity.Time = _timeFormat.BuildFormat(clanRequest.time + (int)_timer.UnscaladeTime, false, true, true, true, true);

				entity.AcceptEnable = false;
				entity.RejectEnable = false;
				entity.RevokeEnable = true;

				entity.Gerb = _gerbManager.GetGerb(info.icon);

				list.Add(entity);
			}
			_view.SetContent(content);

			// Show runs again on each REVOKE_REQUEST; the event keeps one copy of a handler, so
			// RequestHandler stays attached only once.
			_clanManager.REVOKE_REQUEST += RequestHandler;
		}

		public void Hide()
		{
			_clanManager.REVOKE_REQUEST -= RequestHandler;
		}

		public void Dispose()
		{
			Hide();
		}

		#endregion

		/// <summary>
		/// Rebuilds the list from scratch and re-subscribes through Show.
		/// </summary>
		private void RequestHandler()
		{
			Show();
		}

		/// <summary>
		/// Return path is CLAN_CREATE on the REQUESTS tab with the Sended sub-tab.
		/// </summary>
		private void InfoHanlder(int clanId)
		{
			var data = new ClanCreateWindowData(ClanCreateTabId.REQUESTS, ClanCreateRequestsTab.Sended);
			_actionManager.AddAction(new ActionOpenClanInfoWindow(clanId, new PathWindow(WindowId.CLAN_CREATE, data)));
		}

		/// <summary>
		/// Linear scan that returns the receiver of the first request whose receiver id matches, or
		/// null when none matches.
		/// </summary>
		private ClanRequestDetailedInfo GetClanInfo(int clanId)
		{
			for(int i = 0; i < _clanManager.JoinRequests.Count; i++)
			{
				// Like Show, requests without a receiver are skipped.
				if(_clanManager.JoinRequests[i] == null || _clanManager.JoinRequests[i].receiver == null)
				{
					continue;
				}
				if(_clanManager.JoinRequests[i].receiver.id == clanId)
				{
					return _clanManager.JoinRequests[i].receiver;
				}
			}
			return null;
		}

		/// <summary>
		/// If no sent request matches the clan id, nothing opens.
		/// </summary>
		private void RevokeHandler(int clanId)
		{
			var info = GetClanInfo(clanId);
			if(info == null)
			{
				return;
			}
			_windowsManager.Open(WindowId.CLAN_REVOKE_INVITATION, new ClanRevokeInvitePopupData(clanId, info.icon, info.name));
		}
	}

}
