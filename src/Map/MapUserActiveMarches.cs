/*
 * Turns the local player's own marches into MarchData snapshots and raises change events as
 * marches start, progress and finish. Initialize hooks the march manager's user-map update, and
 * each update raises MARCHES_CHANGED and subscribes to the user march manager's add, remove and
 * update events. Add and remove only raise the list event, while UserOnMarchChange compares
 * previous and current status to choose between a list refresh and a per-march update. The query
 * members read an offline manager's list when one is set, otherwise they filter the user march
 * manager's marches through IsAcceptMarch.
 */
using System.Linq;
using MVC.Initializations;
using Pirates.Managers;
using Pirates.Managers.Data;
using Locations.Logics;
using Pirates.Records;
using Records;
using Records.Initialization;
using System;
using Injection;

namespace Map
{
	public class MapUserActiveMarches : IInitialize
	{
		/// <summary>
		/// Both events pass subscriptions to OneListener instances rather than a delegate field, so
		/// raising them goes through those listeners.
		/// </summary>
		public event Action MARCHES_CHANGED {
			add { _marchesChangedListener.Add (value); }
			remove { _marchesChangedListener.Remove (value); }
		}

		public event Action<MarchData> MARCH_CHANGED {
			add { _marchChangedListener.Add (value); }
			remove { _marchChangedListener.Remove (value); }
		}

		private readonly OneListener _marchesChangedListener = new OneListener ();
		private readonly OneListener<MarchData> _marchChangedListener = new OneListener<MarchData> ();

		public event Locations.ProcessDelegate ProcessStart;
		private Pirates.Managers.OfflineManager _offlineManager;
		#region Dependencies
		[Inject]
		private Managers.ActiveFightsManager _activeFightsManager;
		[Inject] 
		private PlayerInfo _playerInfo;
		[Inject] 
		private MapMarchManager _mapMarchManager;
		[Inject] 
		private MapGridManager _gridManager;
		[Inject] 
		private ItemsMap _itemsMap;
		[Inject]
		private UnitRecordMap _unitRecordMap;
        [Inject]
        private HeroManager _heroManager;
		#endregion
		private MapGridRequestCellResult _gridRequest;

		protected override void Initialize ()
		{
			base.Initialize ();
			_mapMarchManager.USER_MAP_UPDATE += MapMarchManagerOnUserMapUpdate;
		}

		private void MapMarchManagerOnUserMapUpdate ()
		{
			if (_mapMarchManager.User)
			{
				DispatchChangeIfAvailableData ();
				_mapMarchManager.User.UPDATE += UserOnMarchChange;
				_mapMarchManager.User.ADD += UserOnAdd;
				_mapMarchManager.User.REMOVE += UserOnRemove;
			}
		}

		private void UserOnRemove (int marchId)
		{
			DispatchChangeIfAvailableData();
		}

		private void UserOnAdd (int marchId)
		{
			DispatchChangeIfAvailableData();
		}

		/// <summary>
		/// A march that enters or leaves march status changes which marches are listed, so only the
		/// list event fires. A march that stays in march status gets a fresh snapshot through
		/// MARCH_CHANGED, plus a list event when it turns from Hike to GoBack. A march that is out
		/// of march status both before and after raises nothing.
		/// </summary>
		private void UserOnMarchChange (int marchId)
		{
			MapMarch march = _mapMarchManager.User.Get(marchId);
			if (march != null && march.IsSelf)
			{
				if (march.IsPreviousMarchStatus && !march.IsMarchStatus)
				{
					_marchesChangedListener.Invoke();
				}
				else if (!march.IsPreviousMarchStatus && march.IsMarchStatus)
				{
					_marchesChangedListener.Invoke();
				}
				else if (march.IsPreviousMarchStatus && march.IsMarchStatus)
				{
					_marchChangedListener.Invoke(GetData(march));
					if (march.PreviousStatus == MarchStatus.Hike && march.Status == MarchStatus.GoBack)
					{
						_marchesChangedListener.Invoke();
					}
				}
			}
		}

		/// <summary>
		/// Builds the snapshot from the march and the local player's profile, including the hero
		/// only when the march carries it. CreatedTime is set back by the time already passed:
		/// unscaled time 100 with 30 passed gives 70. A returning march points at its origin rather
		/// than its target.
		/// </summary>
		private MarchData GetData (MapMarch march)
		{
		    MapCampaignPlayerData player = new MapCampaignPlayerData
		    {
		        Avatar = _playerInfo.UserAvatar,
		        Hero = march.IncludeHero ? new MapCampaignHeroData(_heroManager.Icon_Square, _heroManager.Name, _heroManager.Level) : null,
		        Name = march.TargetName,
		        Troops = GetTroops(march.Units),
		        UserId = _playerInfo.UserId,
		    };
		    return new MarchData
		    {
		        Type = march.Type,
		        Sender = player,
		        ServerId = march.ServerId,
		        EnemyUserId = march.TargetId,
		        AvatarEnemy = march.TargetIcon,
		        Coordinates = march.Status == MarchStatus.GoBack ? march.From : march.To,
		        CreatedTime =TimeManager.unscaledTime - march.PassedTime,
		        DurationTime = march.TotalTime,
		        Id = march.MarchId,
		        Resources = GetResources(march.Resources),
		        IsReturned = march.Status == MarchStatus.GoBack,
		        IsAutoAttack = march.MarchFightMode == MarchFightMode.Fast,
		        IsWaitingForAttack = march.Status == MarchStatus.Standing,
		    };
		}

		/// <summary>
		/// Null input gives an empty array. Otherwise each unit is resolved through its unit record
		/// and level info, and the result is ordered by ComparerTrainPosition rather than by input
		/// order.
		/// </summary>
		private TroopsData[] GetTroops(Common.Data.ItemLevelCount[] units)
		{
			if (units == null) 
			{
				return new TroopsData[0];
			}
			TroopsData[] result = new TroopsData[units.Length];
			int index = 0;
			foreach (Common.Data.ItemLevelCount unit in units)
			{
				UnitRecord unitRecord = _unitRecordMap.GetById(unit.id);
				UnitLevelRecord levelInfo = unitRecord.GetLevelInfo(unit.level);
				result[index] = new TroopsData(unit.id, levelInfo.prefabInfo, levelInfo.name, unit.level, unit.count);
				index++;
			}
			Array.Sort(result, new ComparerTrainPosition<TroopsData>(_unitRecordMap));
			return result;
		}

		/// <summary>
		/// Resources reuse TroopsData with level 0 and take their image and name from the item
		/// record; unlike GetTroops, the input order is kept.
		/// </summary>
		private TroopsData[] GetResources (Common.Data.ItemCount[] resources)
		{
			if (resources == null) 
			{
				return new TroopsData[0];
			}
			TroopsData[] result = new TroopsData[resources.Length];
			int index = 0;
			foreach (Common.Data.ItemCount resource in resources)
			{
				ItemRecord itemRecord = _itemsMap.GetItemById(resource.id);
				result[index] = new TroopsData(resource.id, itemRecord.image, itemRecord.name, 0, resource.count);
				index++;
			}
			return result;
		}

		private void DispatchChangeIfAvailableData ()
		{
			_marchesChangedListener.Invoke();
		}

		private System.Collections.Generic.List<MarchData> CollectData ()
		{
			System.Collections.Generic.List<MarchData> result = new System.Collections.Generic.List<MarchData>();
			System.Collections.Generic.IEnumerable<MapMarch> marches = _mapMarchManager.User.GetMarches(_playerInfo.UserId);
			foreach (MapMarch march in marches.Where(m => IsAcceptMarch(m)))
				result.Add(GetData(march));
			return result;
		}

		/// <summary>
		/// A march counts while it is in march status, or while it waits for battle and the active
		/// fights manager does not report it in a fight. Null is rejected, so GetMarch can pass a
		/// failed lookup straight in.
		/// </summary>
		private bool IsAcceptMarch(MapMarch march)
		{
			if (march == null)
				return false;
			return march.IsMarchStatus || (march.IsWaitingForBattle && !_activeFightsManager.IsMarchInBattle(march.MarchId));
		}

		/// <summary>
		/// The offline branch counts every offline march, without the IsAcceptMarch filter that the
		/// live branch uses.
		/// </summary>
		public bool HasMarches
		{
			get 
			{
				if (_offlineManager != null)
				    return _offlineManager.GetAllMarches().Count > 0;
				if (_mapMarchManager.User)
				{
					System.Collections.Generic.IEnumerable<MapMarch> marches = _mapMarchManager.User.GetMarches(_playerInfo.UserId);
					return marches.Any(m => IsAcceptMarch(m));
				}
				return false;
			}
		}
		
		public int GetMarchesCount ()
		{
			if (_offlineManager != null)
				return _offlineManager.GetAllMarches().Count;
			if (_mapMarchManager.User)
			{
				System.Collections.Generic.IEnumerable<MapMarch> marches = _mapMarchManager.User.GetMarches(_playerInfo.UserId);
				return marches.Count(m => IsAcceptMarch(m));
			}
			return 0;
		}

		public MarchData GetMarch(int marchId)
		{
			if (_offlineManager != null)
				return _offlineManager.GetAllMarches().FirstOrDefault(temp=>temp.Id.Equals(marchId));
			if (_mapMarchManager.User)
			{
				MapMarch marches = _mapMarchManager.User.Get(marchId);
				if (IsAcceptMarch(marches))
					return GetData(marches);
			}
			return null;
		}

	    /// <summary>
	    /// Returns null, not an empty list, when there is neither an offline manager nor a user
	    /// march manager.
	    /// </summary>
	    public System.Collections.Generic.List<MarchData> GetAllMarches()
		{
			if (_offlineManager != null)
				return _offlineManager.GetAllMarches();
			if (_mapMarchManager.User)
				return CollectData();
			return null;
		}

		public override void Dispose ()
		{
		}
	}
}
