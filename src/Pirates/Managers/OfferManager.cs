/*
 * Keeps the list of shop offers received from the server and decides when to open an offer's
 * details window automatically. Parse stores the offers with their deadlines converted to absolute
 * times, and the tick handler asks the server for a fresh list once the update deadline passes.
 * Sorting is lazy: Parse only sets a flag, and TryToSort runs before the list is read or a window
 * is opened. The main offer opens at most once per authorization, whenever state, preloader,
 * purchase readiness or new data allow it. A beginner offer is armed by a bastion upgrade and
 * shown on a later Parse.
 */
using System;
using System.Collections.Generic;
using Injection;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.WindowsData;
using Pirates.Net.Summary.Shop;
using UnityEngine;
using Locations.Logics;
using Locations.Managers;
using Locations;
using Integration;

namespace Pirates.Managers
{
	/// <summary>
	/// Several events can reach ShowAction in any order, so each of them rechecks every condition
	/// before anything opens.
	/// </summary>
	public class OfferManager : global::Managers.Manager
	{
		[Inject] private global::Net.ServerRequest _serverRequest;
		[Inject] private GameStateManager _stateManager;
		[Inject] private IWindowsManager _windowsManager;
		[Inject] private PlayerProfile _playerProfile;
		[Inject] private PreloaderTrackerManager _preloaderTrackerManager;
		[Inject] private PurchaseManager _purchaseManager;
		[Inject] private global::Records.Initialization.LotRecordMap _lotRecordMap;
		[Inject] private LocationModel _locationModel;
		public static string SHOP_ICON_PREFIX = "shop_crystal_0";
		/// <summary>
		/// Set once the top offer has been opened and cleared only on authorization, so the
		/// automatic window opens once per login.
		/// </summary>
		bool _showedAction = false;
		/// <summary>
		/// Set to true by Parse and cleared by TryToSort, even when the sort throws.
		/// </summary>
		bool _needToSort = false;
		/// <summary>
		/// Armed when the player's bastion finishes an upgrade to level 3, and consumed when a
		/// beginner offer is opened.
		/// </summary>
		bool _waitBeginnerAction = false;
		bool _tutorialInCurrentSession = false;

		LocationUpgradeLogic _buildingUpgradeManager;
		LocationBuildingManager _buildingManager;

		OneListener _changeListener = new OneListener ();
		List<OfferSummary> _collection = new List<OfferSummary> ();
		/// <summary>
		/// Holds an absolute deadline, built by Parse as the server delay plus the current
		/// UnscaladeTime. It stays at MaxValue while no refresh is due.
		/// </summary>
		float _timeToUpdate = float.MaxValue;

		/// <summary>
		/// Ranks lot types for SortOffers, where a higher rank sorts earlier. A type missing from
		/// this map makes the indexer throw inside the sort.
		/// </summary>
		Dictionary<Types.LotType, int> _lotTypesSort = new Dictionary<Types.LotType, int> ();

		public event Action CHANGE
		{
			add
			{
				_changeListener.Add (value);
			}
			remove
			{
				_changeListener.Remove (value);
			}
		}

		protected override void Initialize ()
		{
			base.Initialize ();
			_lotTypesSort.Add (LotType.None, -1);
			_lotTypesSort.Add (LotType.Base, 0);
			_lotTypesSort.Add (LotType.Useless, 1);
			_lotTypesSort.Add (LotType.Standart, 2);
			_lotTypesSort.Add (LotType.Season, 3);
			_lotTypesSort.Add (LotType.Trigger, 4);
			_lotTypesSort.Add (LotType.Action, 5);
			TICK += TickHandler;
			_stateManager.CHANGE += ChangeStateHandler;
			_playerProfile.Authorized += AuthorizeHandler;
			_preloaderTrackerManager.COMPLETED += PreloaderCompleteHandler;
			_purchaseManager.READY += ReadyPurchaseHandler;
			_needToSort = false;

			_locationModel.SelectLocation += SelectLocationHandler;
		}

		public bool TutorialInCurrentSession
		{
			get
			{
				return _tutorialInCurrentSession;
			}

			set
			{
				_tutorialInCurrentSession = value;
			}
		}

		/// <summary>
		/// Returns the first offer after sorting, so this is the best-ranked offer, or null when
		/// the list is empty.
		/// </summary>
		public OfferSummary GetActionLot ()
		{
			if (Collection () == null)
			{
				return null;
			}
			return Collection ().Count > 0 ? Collection () [0] : null;
		}

		/// <summary>
		/// Reacts only to the player's own location. It unhooks the previous upgrade logic before
		/// hooking the new one, so the handler is never subscribed twice.
		/// </summary>
		private void SelectLocationHandler (Location location)
		{
			if (!location.IsSelf)
			{
				return;
			}
			if (_buildingUpgradeManager != null)
			{
				_buildingUpgradeManager.FINISH -= UpgradeBuildingHandler;
			}
			_buildingUpgradeManager = location.Get<LocationUpgradeLogic> ();
			_buildingUpgradeManager.FINISH += UpgradeBuildingHandler;
			_buildingManager = location.Get<LocationBuildingManager> ();
		}

		private void UpgradeBuildingHandler (int objectId)
		{
			// Looks up the building through the building manager of the last self location
			// selected, so a location must have been selected before any upgrade finishes.
			LocationBuilding _building = _buildingManager.Get (objectId);
			if (_building.Type != BuildingType.Bastion)
			{
				return;
			}
			if (_building.Level == 3)
			{
				_waitBeginnerAction = true;
			}
		}

		private void ReadyPurchaseHandler ()
		{
			ShowAction ();           
		}

		public void PreloaderCompleteHandler ()
		{
			ShowAction ();
		}

		private void AuthorizeHandler ()
		{
			_showedAction = false;
		}

		private void ChangeStateHandler (MVC.State previous, MVC.State current)
		{
			ShowAction ();
		}

		private void ShowAction ()
		{
			// Every condition must hold: no window shown yet, player base state, offers present,
			// preloader done, no tutorial this session, and purchasing ready and idle.
			if (_showedAction || _stateManager.Current != GameState.PLAYER_BASE || _collection.Count == 0 || !_preloaderTrackerManager.Completed || _tutorialInCurrentSession || !_purchaseManager.Ready || _purchaseManager.State == UnibillState.PURCHASE_IN_PROGRESS)
			{
                return;
			}
			if (_collection.Count == 0)
			{
				return;
			}
			TryToSort ();
			OfferSummary _action = _collection [0];
			_showedAction = true;
			_windowsManager.Open (WindowId.GEMS_LOT_DETAILS, new LotDetailesData (_action.lotId));
		}

		private void ShowBeginnerAction ()
		{            
			if (!_waitBeginnerAction || _stateManager.Current != GameState.PLAYER_BASE || _collection.Count == 0 || !_preloaderTrackerManager.Completed || !_purchaseManager.Ready || _purchaseManager.State == UnibillState.PURCHASE_IN_PROGRESS)
			{
				return;
			}
			// Unlike ShowAction, this path ignores _showedAction and the tutorial flag. It only
			// needs the flag that the bastion upgrade armed.
			TryToSort ();                     
			OfferSummary _action = GetBeginnerAction ();
			// When no Action-type lot is in the list, the flag stays armed so a later Parse can
			// try again.
			if (_action == null)
			{
				return;
			}
			_waitBeginnerAction = false;
			_windowsManager.Open (true, WindowId.GEMS_LOT_DETAILS, new LotDetailesData (_action.lotId));
		}

		public void Parse (UserOffersSummary data)
		{
			_collection.Clear ();
			// Example: timeToUpdate 60 received when UnscaladeTime is 100.7 gives a deadline of
			// 160.
			_timeToUpdate = data.timeToUpdate + (int)UnscaladeTime;

			for (int i = 0; i < data.offers.Length; i++)
			{
				// Offers that have already expired are dropped. Each remaining offer is copied,
				// and its remaining time becomes an absolute deadline that RemainingTime later
				// turns back into seconds left.
				if (data.offers [i].remainingTime <= 0)
				{
					continue;
				}
				OfferSummary cloneItem = data.offers [i].Copy ();
				cloneItem.remainingTime += (int)(UnscaladeTime);
				_collection.Add (cloneItem);
			}
			_needToSort = true;
			_changeListener.Invoke ();

			// Before the main offer has been shown, new data retries it. Afterwards, new data can
			// only trigger the beginner offer.
			if (!_showedAction)
			{
				ShowAction ();
			}
			else
			{
				ShowBeginnerAction ();
			}
		}

		/// <summary>
		/// Orders offers by benefit, highest first. Ties go to the higher type rank from
		/// _lotTypesSort, then to the higher profit percent. Example: with equal benefit, an Action
		/// lot (rank 5) comes before a Season lot (rank 3).
		/// </summary>
		int SortOffers (OfferSummary a, OfferSummary b)
		{
			global::Records.Initialization.LotRecord lotA = _lotRecordMap.GetItemById (a.lotId);
			global::Records.Initialization.LotRecord lotB = _lotRecordMap.GetItemById (b.lotId);
			if (lotA.benefit == lotB.benefit)
			{
				int typeA = _lotTypesSort [lotA.type];
				int typeB = _lotTypesSort [lotB.type];
				if (typeA == typeB)
				{
					float percentA = _purchaseManager.GetPercentProfit (a.lotId);
					float percentB = _purchaseManager.GetPercentProfit (b.lotId);
					if (percentA == percentB)
					{
						return 0;
					}
					return percentA > percentB ? -1 : 1;
				}
				return typeA > typeB ? -1 : 1;
			}
			return lotA.benefit > lotB.benefit ? -1 : 1;
		}

		public OfferSummary Get (Int32 lotId)
		{
			for (int i = 0; i < _collection.Count; i++)
			{
				if (_collection [i].lotId == lotId)
				{
					return _collection [i];
				}
			}
			return null;
		}

		public OfferSummary GetBeginnerAction ()
		{
			for (int i = 0; i < _collection.Count; i++)
			{
				Int32 lotId = _collection [i].lotId;
				global::Records.Initialization.LotRecord lotRecord = _lotRecordMap.GetItemById (lotId);
				// Stops at the first offer with no lot record and returns null, even if a later
				// offer is of Action type.
				if (lotRecord == null)
				{
					return null;
				}
				if (lotRecord.type == LotType.Action)
				{
					return _collection [i];
				}
			}
			return null;
		}

		public int RemainingTime (Int32 lotId)
		{
			OfferSummary _offer = Get (lotId);
			if (_offer == null)
			{
				return 0;
			}
			// Example: a deadline of 500 with UnscaladeTime 480.9 leaves 20. An unknown lot gives
			// 0.
			return _offer.remainingTime - (int)UnscaladeTime;
		}

		public List<OfferSummary> Collection ()
		{
			TryToSort ();
			return _collection;
		}

		void TickHandler ()
		{
			int _delta = (int)UnscaladeTime;
			if (_timeToUpdate <= _delta)
			{
				// Resetting to MaxValue means only one request is sent. The next deadline arrives
				// with the following Parse.
				_timeToUpdate = float.MaxValue;
				_serverRequest.getOffers ();
			}
		}

		void TryToSort ()
		{
			if (_needToSort)
			{
				try
				{
					// Any exception here, such as a missing lot record or an unranked type, is
					// logged and swallowed. The list then keeps whatever order the sort left it
					// in.
					_collection.Sort (SortOffers);
				}
				catch (Exception ex)
				{
					Debug.Log ("[OfferManager][Sort] Error sort offers");
				}
				_needToSort = false;
			}
		}
	}
}
