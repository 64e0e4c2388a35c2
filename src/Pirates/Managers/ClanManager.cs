/*
 * Caches clan data that arrives from the server as summary objects and tells subscribers when it
 * changes. Each Parse method drops null input, stores or replaces the data in a dictionary or
 * list, often rewrites its time field and re-sorts the list, and then fires the matching
 * OneListener behind a public event. The time values use two schemes: requests and invitations
 * subtract the timer's unscaled time, while rotations and shop purchases become seconds since
 * GameConstants.BeginTime minus the sent value. Initialize must run before the clan-type names and
 * PlayerInfo handlers are in place, and the shop and rotation state sits in the same class as the
 * member and request state.
 */
using Common.Data;
using Constants;
using Injection;
using Managers;
using Net;
using Pirates.Managers.Actions;
using Pirates.Net;
using Pirates.Net.Summary;
using Pirates.Types;
using Records;
using Records.Initialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.Managers
{
	public class ClanManager : Manager
	{
		
		/// <summary>
		/// Each listener backs one public event below, so callers subscribe through the events and
		/// only this class can fire them.
		/// </summary>
		private OneListener<ClanSummary> _clanInfoListener = new OneListener<ClanSummary>();
		private OneListener<global::Net.Summary.SearchClanListSummary> _clanSearchListener = new OneListener<global::Net.Summary.SearchClanListSummary>();
		private OneListener _joinErrorListener = new OneListener();
		private OneListener _clanRevokeRequestListener = new OneListener();
		private OneListener _clansRequestsListener = new OneListener();
		private OneListener<ClanInvitationSummary> _invitationListener = new OneListener<ClanInvitationSummary>();
		private OneListener _invitationsListener = new OneListener();
		private OneListener _userinvitationsListener = new OneListener();
		private OneListener<ClanUserInvitationSummary> _userinvitationListener = new OneListener<ClanUserInvitationSummary>();
		private OneListener<int> _clanRemoveInvitation = new OneListener<int>();
		private OneListener _clanRequestsListener = new OneListener();
		private OneListener<ClanRequestSummary> _clanRequestListener = new OneListener<ClanRequestSummary>();
		private OneListener<int> _removeRequrestListener = new OneListener<int>();

		[Inject] private global::Net.ServerRequest _serverRequest;
		[Inject] private LocalizationManager _localization;
		[Inject] private PlayerProfile _playerProfile;
		[Inject] private DesignationsRecordMap _designations;
		[Inject] private TimerManager _timerManager;
		[Inject] private IWindowsManager _windowManager;
		[Inject] private ActionManager _actionManager;



		/// <summary>
		/// Holds the latest summary for each clan id; Parse overwrites the entry for a repeated id
		/// rather than adding a second one.
		/// </summary>
		private Dictionary<int , ClanSummary> _clanInfo = new Dictionary<int, ClanSummary>();
		private Dictionary<ClanType, string> _clanTypes = new Dictionary<ClanType, string>();
		/// <summary>
		/// Search results build up across searches by clan id; a later search overwrites matching
		/// ids but leaves other ids in place.
		/// </summary>
		private Dictionary<int , global::Net.Summary.SearchClanSummary> _clanSearch = new Dictionary<int, global::Net.Summary.SearchClanSummary>();

		private List<ClansRequestsItemSummary> _joinRequests = new List<ClansRequestsItemSummary>();
		private List<ClanInvitationSummary> _invitations = new List<ClanInvitationSummary>();
		private List<ClanUserInvitationSummary> _userInvitations = new List<ClanUserInvitationSummary>();
		private List<ClanRequestSummary> _clanRequests = new List<ClanRequestSummary>();

		private global::Net.Summary.SearchClanListSummary _lastClanSearch;


		private int _maxClanMembers;


		public event Action<ClanSummary> CLAN_INFO
		{
			add 		{ _clanInfoListener.Add(value); }
			remove 		{ _clanInfoListener.Remove(value); }
		}
		public event Action<global::Net.Summary.SearchClanListSummary> CLAN_SEARCH
		{
			add 		{ _clanSearchListener.Add(value); }
			remove 		{ _clanSearchListener.Remove(value); }
		}
		public event Action JOIN_ERROR
		{
			add 		{ _joinErrorListener.Add(value); }
			remove 		{ _joinErrorListener.Remove(value); }
		}
		public event Action REVOKE_REQUEST
		{
			add 		{ _clanRevokeRequestListener.Add(value); }
			remove 		{ _clanRevokeRequestListener.Remove(value); }
		}
		public event Action CLANS_REQUESTS
		{
			add 		{ _clansRequestsListener.Add(value); }
			remove 		{ _clansRequestsListener.Remove(value); }
		}
		public event Action<ClanInvitationSummary> INVITATION
		{
			add 		{ _invitationListener.Add(value); }
			remove 		{ _invitationListener.Remove(value); }
		}
		public event Action INVITATIONS
		{
			add 		{ _invitationsListener.Add(value); }
			remove 		{ _invitationsListener.Remove(value); }
		}
		public event Action USER_INVITATIONS
		{
			add 		{ _userinvitationsListener.Add(value); }
			remove 		{ _userinvitationsListener.Remove(value); }
		}
		public event Action<ClanUserInvitationSummary> USER_INVITATION
		{
			add 		{ _userinvitationListener.Add(value); }
			remove 		{ _userinvitationListener.Remove(value); }
		}
		public event Action<int> CLAN_REVOKE_INVITATION
		{
			add 		{ _clanRemoveInvitation.Add(value); }
			remove 		{ _clanRemoveInvitation.Remove(value); }
		}
		public event Action CLAN_REQUESTS
		{
			add 		{ _clanRequestsListener.Add(value); }
			remove 		{ _clanRequestsListener.Remove(value); }
		}
		public event Action<ClanRequestSummary> CLAN_REQUEST
		{
			add 		{ _clanRequestListener.Add(value); }
			remove 		{ _clanRequestListener.Remove(value); }
		}
		public event Action<int> REMOVE_REQUEST
		{
			add 		{ _removeRequrestListener.Add(value); }
			remove 		{ _removeRequrestListener.Remove(value); }
		}


		public List<ClansRequestsItemSummary> JoinRequests     { get { return _joinRequests; } }
		public List<ClanInvitationSummary> Invitations { get { return _invitations; } }


		public global::Net.Summary.SearchClanListSummary ClanSearch   { get { return _lastClanSearch; } }

		public List<ClanUserInvitationSummary> UserInvitations    { get { return _userInvitations; } }

		public List<ClanRequestSummary> ClanRequests     { get { return _clanRequests; } }


		/// <summary>
		/// Read once from the "clan_max_members" designation and then cached. Because 0 marks "not
		/// loaded", a designation value of 0 is parsed again on every read, and a non-numeric value
		/// makes int.Parse throw.
		/// </summary>
		public int MaxClanMembers
		{
			get
			{
				if(_maxClanMembers==0)
				{
					_maxClanMembers = int.Parse(_designations.GetDesignationById("clan_max_members").value);
				}

				return _maxClanMembers;
			}
		}



		protected override void Initialize ()
		{
			base.Initialize ();

			// The three clan types are mapped to localized names here, so GetClanType returns null
			// for any type that is not added.
			_clanTypes.Add(ClanType.ClanOpen, _localization.Get("clan_type_0"));
			_clanTypes.Add(ClanType.ClanInvitation, _localization.Get("clan_type_1"));
			_clanTypes.Add(ClanType.ClanClose, _localization.Get("clan_type_2"));
			
			// These subscriptions rely on _playerInfo already being injected when Initialize runs.
			_playerInfo.CLAN_ID += ClanIdChangeHandler;
			_playerInfo.CLAN_NAME += ClanNameHandler;
			_playerInfo.CLAN_ICON += ClanIconHandler;
		}



		public void Parse(ClanSummary data)
		{
			if(data==null)
				return;


			// Members are sorted before the summary is cached, so subscribers and GetClan callers
			// see them in sorted order.
			data.SortMemebers();


			if (_clanInfo.ContainsKey (data.id)) {
				_clanInfo[data.id] = data;
			} else {
				_clanInfo.Add(data.id, data);
			}


			_clanInfoListener.Invoke(data);
		}

		public void Parse(global::Net.Summary.SearchClanListSummary data)
		{
			if(data==null)
				return;




			// Sorts the received array in place by rating, highest first, so ClanSearch and the
			// CLAN_SEARCH subscribers get the sorted order.
			Array.Sort(data.items, new Comparison<global::Net.Summary.SearchClanSummary>(SortSearchRequests));

			foreach (global::Net.Summary.SearchClanSummary item in data.items)
				_clanSearch[item.id] = item;

			_lastClanSearch = data;

			_clanSearchListener.Invoke(data);
		}

		public void ParseJoin(ClanJoinSummary data)
		{
			// Fires JOIN_ERROR only when the reply carries an error; a successful join is silent
			// here.
			if(data==null || data.error==null)
				return;

			_joinErrorListener.Invoke();
		}

		public void ParseClansRequests(ClansRequestsSummary data)
		{
			if(data==null)
				return;


			_joinRequests.Clear();
			// The list holds the same request objects as data.items, so the time change in the
			// loop below also reaches the list entries even though it runs after AddRange.
			_joinRequests.AddRange(data.items);

			// Each time becomes the sent value minus the current unscaled time; for example, 500
			// sent at unscaled time 120 becomes 380. The list is then sorted with the smallest
			// result first.
			int time = (int)_timerManager.UnscaladeTime;

			for(int i=0;i<data.items.Length;i++)
				data.items[i].time-=time;

			_joinRequests.Sort(new Comparison<ClansRequestsItemSummary>(SortJoinRequests));
			_clansRequestsListener.Invoke();
		}

		public void ParseClansRequest(ClansRequestsItemSummary data)
		{
			if(data==null)
				return;


			// A single request is added and the whole list is re-sorted, then the same list-level
			// CLANS_REQUESTS event fires as for a full refresh.
			_joinRequests.Add(data);

			int time = (int)_timerManager.UnscaladeTime;
			data.time-=time;			

			_joinRequests.Sort(new Comparison<ClansRequestsItemSummary>(SortJoinRequests));
			_clansRequestsListener.Invoke();
		}

		public void ParseInvitations(ClanInvitationsSummary data)
		{
			if(data==null)
				return;


			_invitations.Clear();
			_invitations.AddRange(data.items);
			

			_invitationsListener.Invoke();
		}

		public void ParseInvitation(ClanInvitationSummary data)
		{
			if(data==null)
				return;


			_invitations.Add(data);
			_invitationListener.Invoke(data);
		}

		public void ParseRemoveInvitation(ClanRemoveInvitationSummary data)
		{
			if(data==null)
				return;


			// An id of -1 clears every invitation and fires the list event once.
			if(data.id==-1)
			{
				_invitations.Clear();
				_invitationsListener.Invoke();
				return;
			}


			// The loop keeps going after RemoveAt and steps back, so the element that slides into
			// index i is checked too. Listeners are notified once for each removal.
			for(int i=0;i<_invitations.Count;i++)
			{
				if(_invitations[i].sender!=null && _invitations[i].sender.id==data.id)
				{
					_invitations.RemoveAt(i);
					i--;
					_invitationsListener.Invoke();
				}
			}
		}

		public void ParseUserInvitations(ClanUserInvitationsSummary data)
		{
			if(data==null)
				return;


			// Replaces the whole sent-invitation list. Times are shifted by the unscaled time, as
			// for join requests, and then sorted with the smallest first.
			_userInvitations.Clear();

			int time = (int)_timerManager.UnscaladeTime;

			for(int i=0;i<data.items.Length;i++)
				data.items[i].time-=time;

			_userInvitations.AddRange(data.items);
			_userInvitations.Sort(new Comparison<ClanUserInvitationSummary>(SortUserInvitations));

			_userinvitationsListener.Invoke();
		}

		public void ParseUserInvitation(ClanUserInvitationSummary data)
		{
			if(data==null)
				return;

			data.time-=(int)_timerManager.UnscaladeTime;

			// The new invitation goes to the front without a re-sort, so the list is only ordered
			// again by the next full ParseUserInvitations.
			_userInvitations.Insert(0, data);
			_userinvitationListener.Invoke(data);
		}

		public void ParseClanRevokeInvitation(ClanRevokeInvitationSummary data)
		{
			if(data==null)
				return;


			// Only the first invitation whose receiver matches is removed. Subscribers are
			// notified before the removal, so during the callback the invitation is still in
			// UserInvitations.
			for(int i=0;i<_userInvitations.Count;i++)
			{
				if(_userInvitations[i].receiver.id==data.userId)
				{
					_clanRemoveInvitation.Invoke(data.userId);
					_userInvitations.RemoveAt(i);
					return;
				}
			}
		}

		/// <summary>
		/// Same pattern as ParseUserInvitations: replace the list, shift the times by the unscaled
		/// time, sort with the smallest first, then fire one list event.
		/// </summary>
		public void ParseClanRequests(ClanRequestsSummary data)
		{
			if(data==null)
				return;


			_clanRequests.Clear();

			int time = (int)_timerManager.UnscaladeTime;

			for(int i=0;i<data.items.Length;i++)
				data.items[i].time-=time;

			_clanRequests.AddRange(data.items);
			_clanRequests.Sort(new Comparison<ClanRequestSummary>(SortClanRequests));

			_clanRequestsListener.Invoke();
		}

		public void ParseClanRequest(ClanRequestSummary data)
		{
			if(data==null)
				return;

			data.time -= (int)_timerManager.UnscaladeTime;

			// Inserted at the front without sorting, as in ParseUserInvitation.
			_clanRequests.Insert(0, data);
			_clanRequestListener.Invoke(data);
		}

		public void ParseRevokeRequest(ClanRevokeRequestSummary data)
		{
			if(data==null)
				return;


			// Removes only the first join request whose receiver id matches, then fires
			// REVOKE_REQUEST; nothing fires when there is no match.
			for(int i=0;i<_joinRequests.Count;i++)
			{
				if(_joinRequests[i].receiver!=null && _joinRequests[i].receiver.id ==data.id)
				{
					_joinRequests.RemoveAt(i);
					_clanRevokeRequestListener.Invoke();
					return;
				}
			}
		}

		public void ParseRemoveRequest(global::Net.Summary.Clan.ClanRemoveRequestSummary data)
		{
			if(data==null)
				return;


			// Removes the first request from that sender and then passes the user id to
			// REMOVE_REQUEST; sender is not null-checked here.
			for(int i=0;i<_clanRequests.Count;i++)
			{
				if(_clanRequests[i].sender.id ==data.userId)
				{
					_clanRequests.RemoveAt(i);
					_removeRequrestListener.Invoke(data.userId);
					return;
				}
			}
		}

		public void UpdateClanInfo(ClanUpdateInfoSummary data)
		{
			// Applies only to the player's own clan, and only if its summary has already been
			// cached by Parse; otherwise the update is dropped.
			int clanId = _playerProfile.PlayerInfo.ClanId;

			ClanSummary info = GetClan(clanId);

			if(info == null)
				return;


			info.description = data.description;
			info.type = data.joinType;
			info.requiredRating = data.requiredRating;
			info.region = data.region;

			_clanInfoListener.Invoke(info);
		}

		public ClanSummary GetClan(int clanId)
		{
			ClanSummary ret;
			_clanInfo.TryGetValue(clanId, out ret);
			return ret;
		}

		public string GetClanType(ClanType clanType)
		{
			string ret;
			if(_clanTypes.TryGetValue(clanType, out ret))
			{
				return _localization.Get(ret);
			}
			return null;
		}

		public global::Net.Summary.SearchClanSummary GetSearchClanInfo(int clanId)
		{
			global::Net.Summary.SearchClanSummary ret;
			_clanSearch.TryGetValue(clanId, out ret);
			return ret;
		}


		/// <summary>
		/// Orders by time, smallest first, and equal times compare as 0; SortUserInvitations and
		/// SortClanRequests follow the same rule.
		/// </summary>
		private int SortJoinRequests(ClansRequestsItemSummary a, ClansRequestsItemSummary b)
		{
			if(a.time == b.time)
				return 0;

			return a.time>b.time ? 1 : -1;
		}

		private int SortUserInvitations(ClanUserInvitationSummary a, ClanUserInvitationSummary b)
		{
			if(a.time == b.time)
				return 0;
			
			return a.time>b.time ? 1 : -1;
		}

		private int SortClanRequests(ClanRequestSummary a, ClanRequestSummary b)
		{
			if(a.time == b.time)
				return 0;
			
			return a.time>b.time ? 1 : -1;
		}

		/// <summary>
		/// Higher rating sorts first; for ratings 90 and 40 this returns -1, so 90 comes first.
		/// </summary>
		private int SortSearchRequests(global::Net.Summary.SearchClanSummary a, global::Net.Summary.SearchClanSummary b)
		{
			if(a.rating == b.rating)	
				return 0;
			
			return a.rating>b.rating ? -1 : 1;
		}

		public void RevokeJoinRequest(int clanId)
		{
			_serverRequest.clanRevokeJoinRequest(clanId);
		}
		
		public void ClanAcceptInvitation(int clanId)
		{
			_serverRequest.clanAcceptInvitation(clanId);
			// Sends the accept and closes the clan-creation window without waiting for the server
			// reply.
			_windowManager.Close(WindowId.CLAN_CREATE, false);
		}

		public void ClanRejectInvitations(int clanId)
		{
			// Sends one reject per matching invitation and does not change _invitations itself.
			for(int i=0;i<_invitations.Count;i++)
			{
				if(_invitations[i].sender!=null && _invitations[i].sender.id==clanId)
				{
					_serverRequest.clanRejectInvitation(clanId);
				}
			}
		}

		public void OpenPlayerMenu(int clanId, int userId)
		{
			ClanSummary clan = GetClan(clanId);
			// Requires the clan to be cached and the user to be among its members: a missing clan
			// leaves clan null, and First throws when no member has that id.
			ClanMemberRecord record = clan.members.First(u => u.id==userId);

			_actionManager.AddAction(new ActionOpenPlayerMenu(userId, record.name, record.icon, 
			                                                  clan.serverId, record.coords,
			                                                  clanId, clan.name, record.status)); 
		}

		public bool IsInvitationSended(int userId)
		{
			// Invitations with a null receiver are skipped. GetUserInvitation below returns the
			// first match by receiver id, or null.
			for(int i=0;i<_userInvitations.Count;i++)
			{
				if(_userInvitations[i].receiver!=null)
				{
					if(_userInvitations[i].receiver.id==userId)
						return true;
				}
			}

			return false;
		}

		public ClanUserInvitationSummary GetUserInvitation(int userId)
		{
			for(int i=0;i<_userInvitations.Count;i++)
			{
				if(_userInvitations[i].receiver.id==userId)
				{
					return _userInvitations[i];
				}
			}

			return null;
		}

		private void ClanNameHandler(string name)
		{
			// The cached summary is changed in place and no CLAN_INFO event fires; ClanIconHandler
			// does the same for the icon.
			ClanSummary clan = GetClan(_playerInfo.ClanId);
			if(clan != null)
			{
				clan.name = name;
			}
		}
		
		private void ClanIconHandler(string icon)
		{
			ClanSummary clan = GetClan(_playerInfo.ClanId);
			if(clan != null)
			{
				clan.icon = icon;
			}
		}






		/// <summary>
		/// Rotation messages: ROTATION fires for each single message and ROTATIONS for a full list
		/// refresh.
		/// </summary>
		private OneListener<ClanRotationMessageSummary> _rotationListener = new OneListener<ClanRotationMessageSummary>();
		private OneListener _rotationsListener = new OneListener();


		[Inject] private PlayerInfo _playerInfo;

		private List<ClanRotationMessageSummary> _rotations = new List<ClanRotationMessageSummary>();




		public event Action<ClanRotationMessageSummary> ROTATION
		{
			add { _rotationListener.Add(value); }
			remove { _rotationListener.Remove(value); }
		}
		public event Action ROTATIONS
		{
			add { _rotationsListener.Add(value); }
			remove { _rotationsListener.Remove(value); }
		}




		public void ParseRotation(ClanRotationMessageSummary data)
		{
			if(data==null)
				return;


			// The time becomes seconds since BeginTime minus the sent value; at 1000 seconds after
			// BeginTime, a sent 940 becomes 60. The list is then sorted with the largest result
			// first.
			TimeSpan span = DateTime.Now - GameConstants.BeginTime;
			data.time = (int)span.TotalSeconds - data.time;
			
			
			_rotations.Add(data);
			_rotations.Sort(new Comparison<ClanRotationMessageSummary>(SortMessages));
			
			_rotationListener.Invoke(data);



			// After a rotation, the clan summary is requested again from the server when the
			// player is in a clan.
			if(_playerInfo.HasClan)
			{
				_serverRequest.clanInfo(_playerInfo.ClanId);
			}
		}

		public void ParseClanRotations(ClanRotationMessagesSummary data)
		{
			if(data==null)
				return;

			

			TimeSpan span = DateTime.Now - GameConstants.BeginTime;
			
			for(int i=0; i<data.items.Length; i++)
			{
				data.items[i].time = (int)span.TotalSeconds - data.items[i].time;
			}

			// The whole list is replaced after the time conversion, so earlier single messages are
			// dropped.
			_rotations.Clear();
			_rotations.AddRange(data.items);
			
			_rotations.Sort(new Comparison<ClanRotationMessageSummary>(SortMessages));
			
			_rotationsListener.Invoke();
		}

		/// <summary>
		/// Clears the list without firing ROTATIONS.
		/// </summary>
		public void ClearClanRotations()
		{
			_rotations.Clear();
		}

		public List<ClanRotationMessageSummary> Rotations { get { return _rotations; } }

		private int SortMessages(ClanRotationMessageSummary a, ClanRotationMessageSummary b)
		{
			// Equal times compare as equal. Sorting is by elapsed time, largest first.
			if(a.time == b.time)
				return 0;

			return a.time>b.time ? -1 : 1;
		}


		/// <summary>
		/// Clan shop state: _shopItems holds the stock counts and _purchases holds the purchase
		/// log, sorted with the largest converted time first.
		/// </summary>
		private OneListener _shopListener = new OneListener();
		private OneListener<int> _clanProwessListener = new OneListener<int>();
		private OneListener<ClanShopPurchaseSummary> _shopPurchaseListener = new OneListener<ClanShopPurchaseSummary>();


		[Inject] private ItemsMap _itemsMap;

		private List<ClanShopPurchaseSummary> _purchases = new List<ClanShopPurchaseSummary>();
		private List<ItemLevelCount> _shopItems = new List<ItemLevelCount>();

		private int _clanProwess;


		public int ClanProwess
		{ 
			get { return _clanProwess; }
			// Setting the value always fires CLAN_PROWESS, even when it has not changed.
			set 
			{ 
				_clanProwess = value;  
				_clanProwessListener.Invoke(value);
			} 
		}

		
		
		public event Action SHOP
		{
			add { _shopListener.Add(value); }
			remove { _shopListener.Remove(value); }
		}

		public event Action<int> CLAN_PROWESS
		{
			add { _clanProwessListener.Add(value); }
			remove { _clanProwessListener.Remove(value); }
		}

		public event Action<ClanShopPurchaseSummary> SHOP_PURCHASE
		{
			add { _shopPurchaseListener.Add(value); }
			remove { _shopPurchaseListener.Remove(value); }
		}







		public void ParseShopPurchase(ClanShopPurchaseSummary data)
		{
			if(data==null)
				return;


			// Uses the same BeginTime conversion as rotations.
			TimeSpan span = DateTime.Now - GameConstants.BeginTime;
			data.time = (int)span.TotalSeconds - data.time;


			for(int i=0;i<_shopItems.Count;i++)
			{
				ItemLevelCount itemCount = _shopItems[i];

				// Matching uses ItemLevelCount.Equals on the purchased item. For ClanBuy a stock
				// of 5 with 2 bought becomes 3, while a count of -1 is left as it is; ClanPurchase
				// adds to the count.
				if(itemCount.Equals(data.item))
				{
					if(data.action==GameActionType.ClanBuy)
					{
						if(_shopItems[i].count!=-1)
							_shopItems[i].count-=data.item.count;

						// A purchase is logged only when a shop item matches and the action is one
						// of the two types; SHOP_PURCHASE still fires in every other case.
						_purchases.Add(data);
					}
					else if(data.action==GameActionType.ClanPurchase)
					{
						_shopItems[i].count+=data.item.count;
						_purchases.Add(data);
					}

					_purchases.Sort(new Comparison<ClanShopPurchaseSummary>(SortPurchases));
					break;
				}
			}


			_shopPurchaseListener.Invoke(data);
		}

		public void ParseShop(ClanShopSummary data)
		{
			if(data==null)
				return;


			// Replaces both the purchase log and the stock list; only purchase times are converted
			// and sorted.
			_purchases.Clear();
			_shopItems.Clear();


			_purchases.AddRange(data.purchases);

			TimeSpan span = DateTime.Now - GameConstants.BeginTime;

			for(int i=0;i<_purchases.Count;i++)
				_purchases[i].time = (int)span.TotalSeconds - _purchases[i].time;

			_purchases.Sort(new Comparison<ClanShopPurchaseSummary>(SortPurchases));



			_shopItems.AddRange(data.items);

			_shopListener.Invoke();
		}

		public void ParseClanItems(ItemLevelCount[] items)
		{
			// Only ProwessPoints entries are used. Each one sets the field and fires CLAN_PROWESS,
			// so when there are several entries the last one wins.
			for(int i=0;i<items.Length;i++)
			{
				if(items[i].id == ItemId.ProwessPoints)
				{
					_clanProwess = items[i].count;
					_clanProwessListener.Invoke(_clanProwess);
				}
			}
		}

		/// <summary>
		/// With the default minCount of -1, only counts below -1 are skipped; minCount 1 also skips
		/// items with count 0 or -1. Items with no record or a different inventoryType are left
		/// out.
		/// </summary>
		public List<ItemRecord> GetItemRecords(string inventoryType, int minCount = -1)
		{
			List<ItemRecord> ret = new List<ItemRecord>();

			for(int i=0;i<_shopItems.Count; i++)
			{
				ItemLevelCount itemCount = _shopItems[i];

				if(itemCount.count<minCount)
				   continue;

				ItemRecord record = _itemsMap.GetItemByIdAndLevel(itemCount.id, itemCount.level);
				if(record != null && record.inventoryType==inventoryType)
				{
					ret.Add(record);
				}
			}

			return ret;
		}

		public ItemLevelCount GetShopItem(int id, int level)
		{
			// Returns the first stock entry with this id and level, or null.
			for(int i=0;i<_shopItems.Count;i++)
			{
				if(_shopItems[i].id == id && _shopItems[i].level==level)
				{
					return _shopItems[i];
				}
			}
			return null;
		}

		public List<ItemLevelCount> ShopItems  { get { return _shopItems; } }

		public List<ClanShopPurchaseSummary> Purchases  { get { return _purchases; } }

		private int SortPurchases(ClanShopPurchaseSummary a, ClanShopPurchaseSummary b)
		{
			if(a.time == b.time)
				return 0;

			return a.time>b.time ? -1 : 1;
		}

		private void ClanIdChangeHandler(int clanId)
		{
			// Goes through the ClanProwess setter, so changing the clan fires CLAN_PROWESS with 0.
			ClanProwess = 0;
		}
    



	}
}
