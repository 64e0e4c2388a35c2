/*
 * Tracks the clan help requests that the server reports and keeps the local list in sync. Requests
 * are added singly or in batches. They are removed when the server drops them, when this player
 * helps one, or when one reaches its max count. They are also removed when the player's own card
 * or building upgrade is cancelled or completed, or when the player leaves the clan. Listeners on
 * the currently selected own location supply the upgrade events. Helping grants loyalty and
 * prowess points locally, up to a daily cap. Each list change raises a specific event and then
 * CHANGE.
 */
using Injection;
using Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Locations;
using Locations.Logics;
using Locations.Components;
using Pirates.Types;
using Pirates.Net.NetCommands;
using Pirates.Net.Summary;

namespace Pirates.Managers
{
	public class ClanHelpManager : Manager
	{
		[Inject]
		global::Net.ServerRequest _serverRequest;

		[Inject]
		PlayerInfo _playerInfo;

		[Inject]
		ItemManager _itemManager;

		[Inject]
		global::Records.Initialization.DesignationsRecordMap _designations;

		[Inject]
		LocationModel _locationModel;


		/// <summary>
		/// These three are set only while the selected location is the player's own. Any other
		/// selection sets them to null.
		/// </summary>
		Location _selectLocation;
		LocationUpgradeLogic _locationUpgradeLogic;
		ResearchCardLogic _researchCardLogic;
		
		OneListener< ClanHelpRequestSummary > _helpListener = new OneListener< ClanHelpRequestSummary >();
		OneListener _helpsListener = new OneListener();
		OneListener< ClanUserHelpedSummary > _userHelpListener = new OneListener< ClanUserHelpedSummary >();
		OneListener< long > _removeHelpListener = new OneListener< long >();
		OneListener< ClanUserHelpedAllSummary > _removeHelpAllListener = new OneListener< ClanUserHelpedAllSummary >();
		OneListener< ClanHelpRequestSummary , int > _helpMeListener = new OneListener< ClanHelpRequestSummary, int >();

		OneListener _change = new OneListener();

		List< ClanHelpRequestSummary > _helps = new List< ClanHelpRequestSummary >();
		
		/// <summary>
		/// A value of -1 means not loaded yet. RewardByHelp fills it in on first use.
		/// </summary>
		private int _rewardByHelp = -1;

		public ClanHelpManager()
			:base()
		{}

		public event Action< ClanHelpRequestSummary > HELP
		{
			add { _helpListener.Add(value); }
			remove { _helpListener.Remove(value); }
		}

		public event Action HELPS
		{
			add { _helpsListener.Add(value); }
			remove { _helpsListener.Remove(value); }
		}

		public event Action< ClanUserHelpedSummary > USER_HELP
		{
			add { _userHelpListener.Add(value); }
			remove { _userHelpListener.Remove(value); }
		}

		public event Action< long > REMOVE_HELP
		{
			add { _removeHelpListener.Add(value); }
			remove { _removeHelpListener.Remove(value); }
		}

		public event Action< ClanUserHelpedAllSummary > REMOVE_HELP_ALL
		{
			add { _removeHelpAllListener.Add(value); }
			remove { _removeHelpAllListener.Remove(value); }
		}

		public event Action< ClanHelpRequestSummary, int > HELP_ME
		{
			add { _helpMeListener.Add(value); }
			remove { _helpMeListener.Remove(value); }
		}

		public event Action CHANGE
		{
			add { _change.Add(value); }
			remove { _change.Remove(value); }
		}

		protected override void Initialize()
		{
			base.Initialize();

			_locationModel.SelectLocation += SelectHandler;
			_playerInfo.CLAN_ID += OnClanIdChange;
		}

		void OnClanIdChange(int clanId)
		{
			if(!_playerInfo.HasClan)
				RemoveAllHelps();
		}

		/// <summary>
		/// Only the player's own location gets its upgrade and research events hooked to the
		/// removal handlers.
		/// </summary>
		void SelectHandler(Location location)
		{
			if(location.IsSelf)
			{
				_selectLocation = location;

				_locationUpgradeLogic = _selectLocation.Get< LocationUpgradeLogic >();
				_researchCardLogic = _selectLocation.Get< ResearchCardLogic >();

				_locationUpgradeLogic.CHANGE += CompleteUpgradeBuildinghHandler;
				_locationUpgradeLogic.FINISH += CompleteUpgradeBuildinghHandler;

				_researchCardLogic.CANCEL += CancelCardUpgrade;
				_researchCardLogic.COMPLETE += CancelCardUpgrade;
			}
			else
			{
				_selectLocation = null;
				_locationUpgradeLogic = null;
				_researchCardLogic = null;
			}
		}
		
		/// <summary>
		/// Removes this player's card level-up requests for the object. Walking backwards keeps
		/// RemoveAt from skipping entries. Each removal raises REMOVE_HELP and CHANGE.
		/// </summary>
		void CancelCardUpgrade(int objectId)
		{
			for(int i = _helps.Count - 1; i >= 0; --i)
			{
				ClanHelpRequestSummary help = _helps[i];

				if(help.userId != _playerInfo.UserId)
					continue;

				if(help.action.objectId == objectId 
				   && help.action.actionType == GameActionType.ChangeLevel
				   && help.action.objectType == GameObjectType.Card)
				{
					_helps.RemoveAt(i);

					_removeHelpListener.Invoke(help.requestId);

					_change.Invoke();
				}
			};
		}

		/// <summary>
		/// Runs on both CHANGE and FINISH of a building upgrade. A matching request is dropped only
		/// when GetById no longer returns a component for objectId. Nothing happens when no own
		/// location is selected.
		/// </summary>
		void CompleteUpgradeBuildinghHandler(int objectId)
		{
			if(_locationUpgradeLogic != null)
			{
				UpgradeComponent building = _locationUpgradeLogic.GetById(objectId);

				for(int i = _helps.Count - 1; i >= 0; --i)
				{
					ClanHelpRequestSummary help = _helps[i];

					if(help.userId != _playerInfo.UserId)
						continue;
					
					if(help.action.objectId == objectId 
					   && help.action.actionType == GameActionType.ChangeLevel
					   && help.action.objectType == GameObjectType.Building
					   && building == null)
					{
						_helps.RemoveAt(i);

						_removeHelpListener.Invoke(help.requestId);

						_change.Invoke();
					}
				};
			}
		}

		public List< ClanHelpRequestSummary > Helps
		{
			get { return _helps; }
		}

		public int AnotherUserHelpsCount
		{
			// This parses as (userId == UserId) == false, so it counts requests made by other
			// players.
			get { return _helps.Count(x => x.userId == _playerInfo.UserId == false); }
		}

		/// <summary>
		/// A full batch replaces the list. HELPS then fires once and CHANGE fires once.
		/// </summary>
		public void ParseRequests(ClanHelpRequestsSummary data)
		{
			if(data == null)
				return;

			_helps.Clear();
			_helps.AddRange(data.items);

			_helpsListener.Invoke();
			_change.Invoke();
		}

		public void ParseRequest(ClanHelpRequestSummary data)
		{
			if(data == null)
				return;

			_helps.Add(data);

			_helpListener.Invoke(data);
			_change.Invoke();
		}
		
		/// <summary>
		/// Each item goes through ParseRequest, so HELP and CHANGE fire once per item.
		/// </summary>
		public void ParseRequestsAdd(global::Net.Summary.Clan.ClanHelpRequestsAddSummary data)
		{
			if(data == null || data.items == null)
				return;

			foreach(var item in data.items)
			{
				ParseRequest(item);
			}
		}

		/// <summary>
		/// An unknown request id returns without raising any event. The count delta goes to
		/// HELP_ME. For example, an old count of 2 and a new count of 5 give 3.
		/// </summary>
		public void ParseUserHelped(ClanUserHelpedSummary data)
		{
			if(data == null)
				return;
			
			ClanHelpRequestSummary helpRequest = GetHelp(data.requestId);

			if(helpRequest == null)
				return;

			int diff = data.count - helpRequest.count;

			helpRequest.count = data.count;

			if(data.helperId == _playerInfo.UserId)
			{
				// The cap is checked before the grant. With a cap of 1000, 995 points and a reward
				// of 10, the total becomes 1005.
				int dailyPoints = _itemManager.UserStorage.GetItemValue(ItemId.ProwessPoints, 1);

				if(dailyPoints < MaxDaylyPoints)
				{
					_itemManager.UserStorage.IncreaseItemValue(ItemId.LoyalityPoints, RewardByHelp, 1);
					_itemManager.UserStorage.IncreaseItemValue(ItemId.ProwessPoints, RewardByHelp, 1);
				}

				// A request this player helped with is removed at once. This happens whatever its
				// count.
				for(int i = _helps.Count - 1; i >= 0; --i)
				{
					if(_helps[i].requestId == data.requestId)
					{
						_helps.RemoveAt(i);

						_removeHelpListener.Invoke(data.requestId);

						break;
					}
				}
			}

			_userHelpListener.Invoke(data);

			if(helpRequest.userId == _playerInfo.UserId)
			{
				_helpMeListener.Invoke(helpRequest, diff);
			}

			// Removal happens only on exact equality with max. If the request was already removed
			// above, this loop finds nothing.
			if(helpRequest.count == helpRequest.max)
			{
				for(int i = _helps.Count - 1; i >= 0; --i)
				{
					if(_helps[i].requestId == data.requestId)
					{
						_helps.RemoveAt(i);

						_removeHelpListener.Invoke(data.requestId);

						break;
					}
				}
			}

			_change.Invoke();
		}

		/// <summary>
		/// Read from designations on every access, unlike RewardByHelp, which is cached.
		/// </summary>
		public int MaxDaylyPoints
		{
			get
			{
				return _designations.GetDesignationValueById("clan_help_max_points_per_day", 1000);
			}
		}

		/// <summary>
		/// Only the first entry with each id is removed. REMOVE_HELP still fires for every id, even
		/// one that is not in the list. CHANGE fires once at the end.
		/// </summary>
		public void ParseRemoveHelp(ClanHelpRemoveSummary data)
		{
			if(data == null || data.items == null)
				return;


			for(int i = 0; i < data.items.Length; ++i)
			{
				for(int j = 0; j < _helps.Count; ++j)
				{
					if(_helps[j].requestId == data.items[i])
					{
						_helps.RemoveAt(j);

						break;
					}
				}

				_removeHelpListener.Invoke(data.items[i]);
			}

			_change.Invoke();
		}

		/// <summary>
		/// Linear search that returns the first match, or null.
		/// </summary>
		public ClanHelpRequestSummary GetHelp(long requestId)
		{
			for(int i = 0; i < _helps.Count; i++)
			{
				if(_helps[i].requestId == requestId)
					return _helps[i];
			}

			return null;
		}

		public bool RequestedHelpBuilding(int objectId)
		{
			return RequestHelp(objectId, GameObjectType.Building, GameActionType.ChangeLevel);
		}

		public bool RequestedHelpCard(int objectId)
		{
			return RequestHelp(objectId, GameObjectType.Card, GameActionType.ChangeLevel);
		}

		/// <summary>
		/// Sends nothing to the server. It only reports whether the current player already has a
		/// request for this object, type and action. Null entries or entries without an action are
		/// skipped.
		/// </summary>
		public bool RequestHelp(int objectId, GameObjectType objectType,  GameActionType actionType)
		{
			for(int i = 0; i < _helps.Count; i++)
			{
				ClanHelpRequestSummary help = _helps[i];

				if(help == null
				   || help.action == null
				   || help.userId != _playerInfo.UserId
				   || help.action.objectType != objectType
				   || help.action.actionType != actionType
				   || help.action.objectId != objectId)
					continue;

				return true;
			}

			return false;
		}

		public bool CheckApplyHelp(int objectId)
		{
			// Matches requests from any user and of any object or action type. Only the object id
			// is compared.
			return _helps.Any(x => x.action.objectId == objectId);
		}

		/// <summary>
		/// Every item is tagged with the batch size before processing. CHANGE fires once per item
		/// inside ParseUserHelped, then once more here after REMOVE_HELP_ALL.
		/// </summary>
		public void ParseHelpAll(ClanUserHelpedAllSummary data)
		{
			if(data == null || data.items.Length == 0)
				return;

			for(int i = 0; i < data.items.Length; i++)
			{
				data.items[i].helpedRequestCount = data.items.Length;

				ParseUserHelped(data.items[i]);
			}

			_removeHelpAllListener.Invoke(data);
			_change.Invoke();
		}
		
		private int RewardByHelp
		{
			get
			{
				// Only a positive value is cached. A zero or negative designation is looked up
				// again on every access.
				if(_rewardByHelp > 0)
				{
					return _rewardByHelp;
				}
				
				_rewardByHelp = _designations.GetDesignationValueById("clan_help_points_reward", 10);
				
				return _rewardByHelp;
			}
		}
		
		/// <summary>
		/// The ids are copied into a pooled list first, because RemoveHelp changes _helps.
		/// Enumerating _helps while it changes would throw.
		/// </summary>
		private void RemoveAllHelps()
		{
			List< Pirates.Net.Summary.ClanHelpRequestSummary > temp = ListPool< Pirates.Net.Summary.ClanHelpRequestSummary >.Pop();

			foreach(Pirates.Net.Summary.ClanHelpRequestSummary help in _helps)
			{
				temp.Add(help);
			}

			foreach(Pirates.Net.Summary.ClanHelpRequestSummary help in temp)
			{
				RemoveHelp(help.requestId);
			}

			ListPool< Pirates.Net.Summary.ClanHelpRequestSummary >.Push(temp);
		}

		/// <summary>
		/// The break right after Remove matters. Continuing the foreach over the changed list would
		/// throw.
		/// </summary>
		private void RemoveHelp(long helpId)
		{
			foreach(Pirates.Net.Summary.ClanHelpRequestSummary help in _helps)
			{
				if(help.requestId == helpId)
				{
					_helps.Remove(help);

					_removeHelpListener.Invoke(help.requestId);

					break;
				}
			}
		}

		/// <summary>
		/// Builds parallel arrays in which index i pairs a user id with that user's request id. The
		/// player's own requests are skipped. The request is sent even when both arrays end up
		/// empty. The local list is not changed here.
		/// </summary>
		public void HelpAll()
		{
			if(_helps.Count == 0)
				return;

			List< int > userIds = new List< int >();
			List< long > requestIds = new List< long >();

			for(int i = 0; i < _helps.Count; ++i)
			{
				if(_helps[i].userId == _playerInfo.UserId)
					continue;

				userIds.Add(_helps[i].userId);
				requestIds.Add(_helps[i].requestId);
			}

			_serverRequest.clanComeToHelpAll(userIds.ToArray(), requestIds.ToArray());

			_change.Invoke();
		}

		/// <summary>
		/// Drops the location references and unsubscribes the two handlers attached in Initialize.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			_locationUpgradeLogic = null;
			_researchCardLogic = null;
			_selectLocation = null;

			_locationModel.SelectLocation -= SelectHandler;
			_playerInfo.CLAN_ID -= OnClanIdChange;
		}
	}
	
}
