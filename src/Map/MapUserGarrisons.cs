/*
 * Tracks the player's own garrisons, meaning their marches that are standing and are neither
 * fights nor scouting, and turns them into campaign data for display. Once the user server's march
 * manager appears, it subscribes to that manager's add, remove and update events. Additions and
 * removals raise GARRISONS_CHANGED, while updates are checked for garrison transitions. Queries
 * read from an offline manager when one is present and otherwise from the user server's march
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Data;
using Pirates.Records;
using Pirates.Types;
using MVC.Initializations;

namespace Map { 
	public sealed class MapUserGarrisons : IInitialize {
		OfflineManager _offlineManager;
		[Inject] PlayerInfo _playerInfo;
		[Inject] MapMarchManager _mapMarchManager;
		[Inject] Records.ItemsMap _itemsMap;
		[Inject] UnitRecordMap _unitRecordMap;
		[Inject] HeroManager _heroManager;
		[Inject] MapUserResourceManager _resourceManager;

		readonly OneListener _garrisonsChangedListener = new OneListener();
		readonly OneListener<MapCampaignData> _garrisonChangedListener = new OneListener<MapCampaignData>();

		public MapUserGarrisons() {
		}

		public event System.Action GARRISONS_CHANGED {
			add { _garrisonsChangedListener.Add(value); }
			remove { _garrisonsChangedListener.Remove(value); }
		}
		
		public event System.Action<MapCampaignData> GARRISON_CHANGED { 
			add { _garrisonChangedListener.Add(value); }
			remove { _garrisonChangedListener.Remove(value); }
		}
		
		protected override void Initialize() {
			base.Initialize();
			
			_mapMarchManager.USER_MAP_UPDATE += MapMarchManagerOnUserMapUpdate;
		}
		
		/// <summary>
		/// USER_MAP_UPDATE is raised only when the user server's manager is first created, so these
		/// handlers are attached once per manager.
		/// </summary>
		void MapMarchManagerOnUserMapUpdate() {
			if (_mapMarchManager.User) {
				DispatchChangeIfAvailableData();
				_mapMarchManager.User.UPDATE += UserOnMarchChange;
				_mapMarchManager.User.ADD += UserOnAdd;
				_mapMarchManager.User.REMOVE += UserOnRemove;
			}
		}

		void UserOnRemove(int marchId) {
			DispatchChangeIfAvailableData();
		}

		void UserOnAdd(int marchId) {
			DispatchChangeIfAvailableData();
		}

		void UserOnMarchChange(int marchId) {
			var march = _mapMarchManager.User.Get(marchId);
			if (march != null && march.IsSelf && !march.AnyType(MarchType.Fight, MarchType.Scouting)) {
				// Entering or leaving garrison changes the list, so the whole-list event fires.
				// Staying in garrison fires the single-entry event with rebuilt data, and any
				// other case raises nothing.
				if (march.IsPreviousGarrisonStatus && !march.IsGarrisonStatus) {
					_garrisonsChangedListener.Invoke();
				} else if (!march.IsPreviousGarrisonStatus && march.IsGarrisonStatus) {
					_garrisonsChangedListener.Invoke();
				} else if (march.IsPreviousGarrisonStatus && march.IsGarrisonStatus) {
					_garrisonChangedListener.Invoke(GetData(march));
				}
			}
		}
		
		void DispatchChangeIfAvailableData() {
			_garrisonsChangedListener.Invoke();
		}
		
		public bool HasGarrison {
			get {
				if (_mapMarchManager.User) {
					var sequence = _mapMarchManager.User.GetMarches(_playerInfo.UserId);
					return sequence.Any(m => m.IsGarrisonStatus && !m.AnyType(MarchType.Fight, MarchType.Scouting));
				}
				return false;
			}
		}

		public int GarrisonsCount {
			get {
				if (_offlineManager != null) {
					return _offlineManager.GetAllGarrisons().Count;
				}
				if (_mapMarchManager.User) {
					var sequence = _mapMarchManager.User.GetMarches(_playerInfo.UserId);
					return sequence.Count(m => m.IsGarrisonStatus && !m.AnyType(MarchType.Fight, MarchType.Scouting));
				}
				return 0;
			}
		}
		
		/// <summary>
		/// Deposit marches become resource garrisons, and other non-fight, non-scouting marches
		/// become location garrisons; fight and scouting marches give null.
		/// </summary>
		MapCampaignData GetData(MapMarch march) {
			MapCampaignData result = null;
			
			var hero = march.IncludeHero ? new MapCampaignHeroData(_heroManager.Icon_Square, _heroManager.Name, _heroManager.Level) : null;
			// The entry's display name is the target's name; the avatar is the deposit icon for
			// deposit marches and the player's avatar otherwise.
			var sender = new MapCampaignPlayerData() {
				Avatar = (march.Type == MarchType.Deposit)?march.TargetIcon: _playerInfo.UserAvatar,
				Hero = hero,
				Name = march.TargetName,
				Troops = GetTroops(march.Units)
			};

			if (march.Type == MarchType.Deposit) {
				var maxResourceCount = march.TargetMaxCollectedResourcesCount;
				var allResource = march.UnitsCarrying;
				var currentResourceCount = allResource;
				
				// A march going back is placed at its start point and any other at its
				// destination, and its creation time is now minus the time already travelled.
				// Stored resources are capped at the deposit maximum: a carrying capacity of 620
				// against a maximum of 500 gives 500.
				result = new ResourcesGarrisonData() {
					Id = march.MarchId,
					Sender = sender,
					ServerId = march.ServerId,
					CreatedTime = Locations.Logics.TimeManager.unscaledTime - march.PassedTime,
					DurationTime = march.TotalTime,
					Coordinates = march.Status == MarchStatus.GoBack ? march.From : march.To,
					CountResources = (int) System.Math.Min(maxResourceCount, currentResourceCount)
				};
			} else if (!march.AnyType(MarchType.Fight, MarchType.Scouting)){
				result = new LocationGarrisonData() {
					Id = march.MarchId,
					Sender = sender,
					ServerId = march.ServerId,
					
					Coordinates = march.Status == MarchStatus.GoBack ? march.From : march.To,
					
					CountUnits = march.UnitsCount,
					BaseIsUnderAttack = march.Blocked,
					CreatedTime = Locations.Logics.TimeManager.unscaledTime - march.PassedTime
				};
			}
			return result;
		}

		/// <summary>
		/// Null units give an empty array; otherwise each stack is resolved to its level data, and
		/// the result is sorted with ComparerTrainPosition.
		/// </summary>
		TroopsData[] GetTroops(ItemLevelCount[] units) {
			if (units != null) {
				var troopsData = new TroopsData[units.Length];
				var currenPosition = 0;
				foreach (var item in units) {
					var unit = _unitRecordMap.GetById(item.id);
					var level = unit.GetLevelInfo(item.level);
					troopsData[currenPosition] = new TroopsData(item.id, level.prefabInfo, level.name, item.level, item.count);
					currenPosition++;
				}
				
				System.Array.Sort(troopsData, new ComparerTrainPosition<TroopsData>(_unitRecordMap));
				return troopsData;
			}

			return new TroopsData[0];
		}
		
		List<MapCampaignData> CollectData() {
			var data = new List<MapCampaignData>();
			
			// Status Standing is the same test IsGarrisonStatus makes, so this selects the same
			// marches GarrisonsCount counts online.
			var sequence = _mapMarchManager.User.GetMarches(_playerInfo.UserId).Where(m => m.Status == MarchStatus.Standing && !m.AnyType(MarchType.Fight, MarchType.Scouting));
			
			foreach (var march in sequence) {
				var marchData = GetData(march);
				if (marchData != null)
					data.Add(marchData);
			}
			
			return data;
		}
		
		/// <summary>
		/// The offline manager is consulted first; online, a march that is missing or is not a
		/// garrison yields null.
		/// </summary>
		public MapCampaignData GetMarch(int marchId) {
			if (_offlineManager != null) {
				return _offlineManager.GetAllGarrisons().FirstOrDefault(temp => temp.Id.Equals(marchId));
			}
		
			if (_mapMarchManager.User) {
				var march = _mapMarchManager.User.Get(marchId);
				if (march != null && march.IsGarrisonStatus && !march.AnyType(MarchType.Fight, MarchType.Scouting)) {
					return GetData(march);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns null rather than an empty list when neither an offline manager nor a user march
		/// manager is present, so callers must check for it.
		/// </summary>
		public List<MapCampaignData> GetAllGarrisons() {
			if (_offlineManager != null) {
				return _offlineManager.GetAllGarrisons();
			}
			
			if (_mapMarchManager.User) {
				return CollectData();
			}
			return null;
		}

		public override void Dispose() {
		}
	}
}
