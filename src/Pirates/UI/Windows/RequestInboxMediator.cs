/*
 * Builds the list of incoming clan invitations for a RequestClanView and turns the view's row
 * clicks into ClanManager calls or a queued window action. Show caches localized labels, fills the
 * whole list from ClanManager.Invitations, and then subscribes to INVITATION, which appends one
 * row, and to INVITATIONS, which rebuilds the list. Hide and Dispose remove only those two
 * subscriptions. Each row comes from CreateItem, which copies the cached labels, so Show must have
 * run before any row is built.
 */
using Common.Utilities;
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Utilities;
using Records.Initialization;
using Utilities;
using UnityEngine;

namespace Pirates.UI.Windows
{
	public class RequestInboxMediator : IClanTabMediator
	{
		[Inject] private LocalizationManager _localization;
		[Inject] private GerbManager _gerbManager;
		[Inject] private TimeFormat _timeFormat;
		[Inject] private ClanManager _clanManager;
		/// <summary>
		/// Supplies region names; _regionRecordMap below supplies region icons.
		/// </summary>
		[Inject] private RegionRecordMap _regionMap;
		[Inject] private TimerManager _timer;
		[Inject] private ActionManager _actionManager;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private RegionRecordMap _regionRecordMap;

		private RequestClanView _view;

		/// <summary>
		/// The view events are attached here once for the mediator's lifetime; Hide detaches only
		/// ClanManager events.
		/// </summary>
		public RequestInboxMediator(RequestClanView view)
		{
			_view = view;
			_view.INFO += InfoHanlder;
			_view.ACCEPT += AcceptHandler;
			_view.REJECT += RejectHandler;
		}

		#region IClanTabMediator implementation

		public WindowData WindowData { get; set; }

		public void Initialize()
		{

		}

		/// <summary>
		/// Filled by Show and copied into every row by CreateItem; rows built before the first Show
		/// would carry null labels.
		/// </summary>
		private string _accept;
		private string _reject;
		private string _power;
		private string _regionTitle;
		private string _memberTitle;
		public void Show()
		{
			_accept = _localization.Get("accept");
			_reject = _localization.Get("post_decline");
			_power = _localization.Get("power") + ":";
			_regionTitle = _localization.Get("clan_region_select") + ":";
			_memberTitle = _localization.Get("clan_players") + ":";
			// The current list is drawn before subscribing, so later events only add to or replace
			// an already drawn list.
			SetContent();

			_clanManager.INVITATION += InvitationHandler;
			_clanManager.INVITATIONS += InvitationsHandler;
		}

		/// <summary>
		/// Rebuilds all rows; null invitations and invitations without a sender are dropped, and
		/// the Warning text is always set, even when rows exist.
		/// </summary>
		private void SetContent()
		{
			var content = new RequestTabEntity();
			content.Warning = _localization.Get(UIText.NoInvites);
			var list = new System.Collections.Generic.List<RequestItemEntity>();
			content.List = list;
			for(int i = 0; i < _clanManager.Invitations.Count; i++)
			{
				var item = CreateItem(_clanManager.Invitations[i]);
				if(item == null)
				{
					continue;
				}
				list.Add(item);
			}
			_view.SetContent(content);
		}

		private void InvitationsHandler()
		{
			SetContent();
		}

		/// <summary>
		/// A single new invitation is appended without rebuilding; an invitation without a
		/// sender is skipped.
		/// </summary>
		private void InvitationHandler(ClanInvitationSummary invitation)
		{
			var item = CreateItem(invitation);
			if(item == null)
			{
				return;
			}
			_view.AddItem(item);
		}

		public void Hide()
		{
			_clanManager.INVITATION -= InvitationHandler;
			_clanManager.INVITATIONS -= InvitationsHandler;
		}

		public void Dispose()
		{
			Hide();
		}

		#endregion

		/// <summary>
		/// Returns null for a missing summary or sender, and callers skip it. Only Accept and
		/// Reject are enabled; Revoke gets an empty label. For example, 12 members with
		/// MaxClanMembers 30 gives "12/30".
		/// </summary>
		private RequestItemEntity CreateItem(ClanInvitationSummary summary)
		{
			if(summary == null || summary.sender == null)
			{
				return null;
			}
			var info = summary.sender;
			var entity = new RequestItemEntity();
			entity.Accept = _accept;
			entity.Reject = _reject;
			entity.Revoke = string.Empty;

			entity.ClanId = info.id;
			entity.Name = info.name;
			entity.PowerTitle = _power;
			entity.Power = info.rating + "";
			entity.RegionTitle = _regionTitle;
			entity.Region = _localization.Get(_regionMap.GetNameByKey(info.region));
			entity.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(info.region));
			entity.MemberTitle = _memberTitle;
			entity.Member = info.membersCount + "/" + _clanManager.MaxClanMembers;
			// The invitation time is offset by the truncated unscaled timer before formatting,
			// e.g. time 600 and UnscaladeTime 1000.7 pass 1600 to BuildFormat.
			entity.Time = _timeFormat.BuildFormat(summary.time + (int)_timer.UnscaladeTime, false, true, true, true, true);

			entity.AcceptEnable = true;
			entity.RejectEnable = true;
			entity.RevokeEnable = false;

			entity.Gerb = _gerbManager.GetGerb(info.icon);

			return entity;
		}

		private void AcceptHandler(int clanId)
		{
			_clanManager.ClanAcceptInvitation(clanId);
		}

		private void RejectHandler(int clanId)
		{
			// A single clan id goes to ClanRejectInvitations.
			_clanManager.ClanRejectInvitations(clanId);
		}

		/// <summary>
		/// The PathWindow points at CLAN_CREATE with the REQUESTS tab and its Inbox sub-tab
		/// selected.
		/// </summary>
		private void InfoHanlder(int clanId)
		{
			var data = new ClanCreateWindowData(ClanCreateTabId.REQUESTS, ClanCreateRequestsTab.Inbox);
			_actionManager.AddAction(new ActionOpenClanInfoWindow(clanId, new PathWindow(WindowId.CLAN_CREATE, data)));
		}
	}

	/// <summary>
	/// Row model shared by the inbox and sent mediators; the three Enable flags decide which
	/// buttons a row offers.
	/// </summary>
	public class RequestItemEntity
	{
		public int ClanId;
		public GerbEntity Gerb;
		public string Name;
		public string PowerTitle;
		public string Power;
		public string RegionTitle;
		public string Region;
		public AsyncSprite RegionIcon;
		public string MemberTitle;
		public string Member;
		public string Time;
		public string Revoke;
		public string Accept;
		public string Reject;
		public bool RevokeEnable;
		public bool AcceptEnable;
		public bool RejectEnable;
	}

}
