/*
 * Runs the clan search tab. Show subscribes to CLAN_SEARCH, reads the member limit from
 * designations, redraws the last result it received, and then sends a new search using the trimmed
 * input text. Server results arrive through CLAN_SEARCH and pass to SetClanSearch, which rebuilds
 * all rows and remembers the result for the next Show. Join clicks are checked against the
 * player's clan membership and _clanManager.ClanSearch before the code queues a join or
 * join-request action or shows a notification. Handlers are attached in the View setter, so a view
 * must be assigned before Show or SetClanSearch.
 */
using Injection;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Common.Utilities;
using Net.Summary;
using Records.Initialization;
using Utilities;

namespace Pirates.UI.Windows
{

	public class SearchClanTabMediator : ClanContainerBaseMediator
	{
		[Inject] private ClanManager _clanManager;
		[Inject] private LocalizationManager _localization;
		[Inject] private RegionRecordMap _regionRecordMap;
		[Inject] private DesignationsRecordMap _designations;
		[Inject] private PlayerProfile _playerProfile;
		[Inject] private ServerRequest _serverRequest;
		[Inject] protected ActionManager _actionManager;
		[Inject] private GerbManager _gerbManager;
		[Inject] private INotificationManager _notification;
		[Inject] private IWindowsManager _windowsManager;
		[Inject] private ISpriteManager _spriteManager;

		/// <summary>
		/// String form of the member limit, used in row text; _maxMemberCount holds the parsed
		/// value for the full check. Both are set only in Show.
		/// </summary>
		private string _maxMembers;
		private int _maxMemberCount;

		private SearchClanTabView _view;

		private bool initialized;
		private string lastLang;
		
		/// <summary>
		/// Leaves View unset; it must be assigned before Show, because SetClanSearch and
		/// SearchButtonHandler read it.
		/// </summary>
		public SearchClanTabMediator()
		{
		}
		public SearchClanTabMediator(SearchClanTabView view)
		{
			View = view;
		}

		/// <summary>
		/// Each assignment adds the three handlers to the new view and removes nothing from a
		/// previous one.
		/// </summary>
		public SearchClanTabView View
		{
			get{return _view;}
			set
			{
				_view = value;
				_view.SEARCH += SearchButtonHandler;
				_view.INFO += InfoClanHandler;
				_view.JOIN += JoinHandler;
			}
		}

		/// <summary>
		/// Last result passed to SetClanSearch; Show draws it right away, before the fresh search
		/// it sends returns.
		/// </summary>
		private SearchClanListSummary _lastClanSearch;
		public override void Show()
		{
			base.Show();
			_clanManager.CLAN_SEARCH += ClanSearchHandler;
			_maxMembers = _designations.GetDesignationById("clan_max_members").value;
			// int.Parse throws on a non-integer value, and the rest of Show would then not run,
			// although CLAN_SEARCH is already subscribed.
			_maxMemberCount = int.Parse(_maxMembers);
			SetClanSearch(_lastClanSearch);
			// A search is sent on every Show, even with an empty input.
			SearchButtonHandler();
		}

		/// <summary>
		/// Detaches only the CLAN_SEARCH subscription.
		/// </summary>
		public override void Hide()
		{
			_clanManager.CLAN_SEARCH -= ClanSearchHandler;
		}

		public override void Dispose()
		{
			Hide();
		}

		public void SetClanSearch(SearchClanListSummary clanSearch)
		{
			_lastClanSearch = clanSearch;
			var content = new SearchClanTabEntity();
			content.DefaultSearchInput = _localization.Get(UIText.ClanNameText);
			content.SearchText = _localization.Get("faq_find");
			content.EmptyText = _localization.Get(UIText.SearchNoResult);
			var list = new System.Collections.Generic.List<SearchClanItemEntity>();
			content.List = list;
			// A null result or a null items array shows the empty state with no rows.
			if(clanSearch == null || clanSearch.items == null)
			{
				View.SetContent(content);
				return;
			}
			var hasClan = _playerProfile.PlayerInfo.HasClan;
			var join = _localization.Get("join");
			var invite = _localization.Get("join_invite");
			for(int i = 0; i < clanSearch.items.Length; i++)
			{
				var summaryClan = clanSearch.items[i];
				var entity = new SearchClanItemEntity();
				entity.ClanId = summaryClan.id;
				entity.Gerb = _gerbManager.GetGerb(summaryClan.icon);
				entity.Name = summaryClan.name;
				entity.PowerTitle = _localization.Get("power") + ":";
				entity.Power = "" + summaryClan.rating;
				entity.RegionTitle = _localization.Get("clan_region_select") + ":";
				entity.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(summaryClan.region));
				entity.Region = "" + _localization.Get(_regionRecordMap.GetNameByKey(summaryClan.region));
				entity.TypeTitle = _localization.Get("clan_type") + ":";
				entity.Type = _clanManager.GetClanType(summaryClan.type);
				entity.MemberTitle = _localization.Get("clan_players") + ":";
				// Uses the designation string directly, e.g. 18 members and "30" shows "18/30".
				entity.Member = summaryClan.membersCount + "/" + _maxMembers;

				entity.Invite = join;
				entity.Request = invite;
				// Only invitation-type clans show the request button; open and closed clans show
				// the join button.
				entity.JoinActive = !(summaryClan.type == ClanType.ClanInvitation);
				entity.RequestActive = !entity.JoinActive;

				// Buttons are grayed out when the player already has a guild or the guild is closed
				// (the item view hands the inverse of Grayscale to its shader switch). Clicks in those
				// cases are rejected in JoinHandler, not here.
				entity.Grayscale = !(hasClan || summaryClan.type == ClanType.ClanClose);
				list.Add(entity);
			}
			View.SetContent(content);
		}

		private void ClanSearchHandler(SearchClanListSummary clanSearch)
		{
			SetClanSearch(clanSearch);
		}

		private void SearchButtonHandler()
		{
			_serverRequest.clansSearch(View.SearchInputField.Trim());
		}

		/// <summary>
		/// Checks run in this order: the player is already in a clan, there is no stored search,
		/// the clan is not found, the clan is full; then the clan type picks the action.
		/// </summary>
		private void JoinHandler(int clanId)
		{
			if(_playerProfile.PlayerInfo.HasClan)
			{
				_notification.NotifyError(UIText.ClanRequestErrorIn);
				return;
			}

			// The clan is looked up in _clanManager.ClanSearch, not in _lastClanSearch, which
			// supplied the drawn rows.
			var searchClanList = _clanManager.ClanSearch;
			if(searchClanList == null)
			{
				Logger.LogError("[SearchClanTabMediator] Didn't have clan search");
				return;
			}

			SearchClanSummary clan = null;
			// The loop does not stop at a match, so with duplicate ids the last one wins.
			for(int i = 0; i < searchClanList.items.Length; i++)
			{
				if(searchClanList.items[i].id == clanId)
				{
					clan = searchClanList.items[i];
				}
			}

			if(clan == null)
			{
				Logger.LogError("[SearchClanTabMediator] Didn't find clan");
				return;
			}
			// Full means membersCount equals _maxMemberCount, e.g. 30 of 30.
			if(clan.membersCount == _maxMemberCount)
			{
				_notification.NotifyInfo(UIText.ClanRequestErrorFull);
				return;
			}

			// A type not listed here falls through with no action and no notification.
			switch(clan.type)
			{
			case ClanType.ClanOpen:
				_actionManager.AddAction(new ActionClanJoin(clanId));
				break;
			case ClanType.ClanInvitation:
				_actionManager.AddAction(new ActionClanJoinRequest(clanId));
				break;
			case ClanType.ClanClose:
				_notification.NotifyInfo(UIText.ClanRequestErrorClose);
				break;
			}
		}

		/// <summary>
		/// Opens the info window with a path back to CLAN_CREATE on the SEARCH tab; subclasses can
		/// override it.
		/// </summary>
		protected virtual void InfoClanHandler(int clanId)
		{
			_actionManager.AddAction(new ActionOpenClanInfoWindow(clanId, new PathWindow(WindowId.CLAN_CREATE, new ClanCreateWindowData(ClanCreateTabId.SEARCH))));
		}
	}

}
