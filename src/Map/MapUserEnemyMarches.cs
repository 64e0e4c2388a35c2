/*
 * Tracks hostile marches heading for the local player and builds EnemyMarchData for them, with
 * detail limited by the player's watchtower. Each user-map update moves the subscriptions to the
 * current user march manager. Its add, update and remove events keep _attackingMarches in step and
 * raise change events, and Parse fills the same map from watchtower data. GetMarch and
 * GetAllMarches convert marches through Convert, which layers attacking data and support marchers
 * over the basic fields, and they ask the march manager to refresh when a stored level is below
 * the current one.
 */
using System.Linq;
using MVC.Initializations;
using Pirates.Managers;
using Pirates.Managers.Data;
using Locations.Logics;
using Pirates.Records;
using Pirates.Types;
using Injection;
using Records.Initialization;
using System;

namespace Map
{
	public class MapUserEnemyMarches : IInitialize
	{
		#region events

		public event Action MARCHES_CHANGED {
			add { _marchesChangedListener.Add (value); }
			remove { _marchesChangedListener.Remove (value); }
		}

		public event Action<int> MARCH_CHANGED {
			add { _marchChangedListener.Add (value); }
			remove { _marchChangedListener.Remove (value); }
		}

		private readonly OneListener _marchesChangedListener = new OneListener ();
		private readonly OneListener<int> _marchChangedListener = new OneListener<int> ();

        #endregion

		#region Dependencies
		private Pirates.Managers.OfflineManager _offlineManager;
		[Inject]
		private Locations.LocationModel _locationModel;
		[Inject]
		private WatchTowerRecordMap _watchTowerRecordMap;
		[Inject] 
		private MapMarchManager _mapMarchManager;
		[Inject]
		private MapManager _mapManager;
		[Inject]
		private UnitRecordMap _unitRecordMap;
		[Inject]
		private HeroManager _heroManager;
		[Inject] 
		private PlayerInfo _playerInfo;
		[Inject] 
		private BuffRecordMap _buffRecordMap;
		#endregion

		private MarchManager _marchManager;
		/// <summary>
		/// Maps a march id to the detalization level in force when the march was recorded; a march
		/// missing from the map is converted at the current level.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, int> _attackingMarches;

		protected override void Initialize ()
		{
			base.Initialize ();
			_attackingMarches = new System.Collections.Generic.Dictionary<int, int>();
			_mapMarchManager.USER_MAP_UPDATE += MapMarchManagerOnUserMapUpdate;
		}

		public override void Dispose ()
		{
			_mapMarchManager.USER_MAP_UPDATE -= MapMarchManagerOnUserMapUpdate;
			if (_marchManager != null)
			{
				_marchManager.ADD -= MarchManagerOnAdd;
				_marchManager.REMOVE -= MarchManagerOnRemove;
				_marchManager.UPDATE -= MarchManagerOnUpdate;
			}
		}

		/// <summary>
		/// Reads the current level once and stamps it on every listed march, replacing any earlier
		/// entry for the same id.
		/// </summary>
		public void Parse (MapWatchtower data)
		{
			int detalizationLevel = DetalizationLevel;
			foreach (MapAttackingMarch march in data.marches)
			{
				if (_attackingMarches.ContainsKey(march.marchId))
				{
					_attackingMarches.Remove(march.marchId);
				}
				_attackingMarches.Add(march.marchId, detalizationLevel);
			}
		}

		/// <summary>
		/// Detaching from the previous user march manager first stops handlers from stacking on
		/// repeated user-map updates; Dispose does the same detaching.
		/// </summary>
		private void MapMarchManagerOnUserMapUpdate ()
		{
			if (_marchManager != null)
			{
				_marchManager.ADD -= MarchManagerOnAdd;
				_marchManager.REMOVE -= MarchManagerOnRemove;
				_marchManager.UPDATE -= MarchManagerOnUpdate;
			}

			_marchManager = _mapMarchManager.User;
			_marchManager.ADD += MarchManagerOnAdd;
			_marchManager.REMOVE += MarchManagerOnRemove;
			_marchManager.UPDATE += MarchManagerOnUpdate;
		}

		private void DispatchChanges ()
		{
			_marchesChangedListener.SafeInvoke ();
		}

		private void DispatchChanged (int marchId)
		{
			_marchChangedListener.SafeInvoke (marchId);
		}

		private void MarchManagerOnUpdate(int marchId)
		{
			MapMarch march = _marchManager.Get(marchId);
			if (march != null && march.IsMarhToAttackSelf)
			{
				DispatchChanged(marchId);
				DispatchChanges();
			}
		}

		/// <summary>
		/// Only tracked ids raise events, so removing any other march stays silent.
		/// </summary>
		private void MarchManagerOnRemove(int marchId)
		{
			if (_attackingMarches.ContainsKey(marchId))
			{
				_attackingMarches.Remove(marchId);
				DispatchChanged(marchId);
				DispatchChanges();
			}
		}

		/// <summary>
		/// Only marches aimed at the local player are tracked, and adding one raises only the list
		/// event, not MARCH_CHANGED.
		/// </summary>
		private void MarchManagerOnAdd(int marchId)
		{
			MapMarch march = _marchManager.Get(marchId);
			if (march != null && march.IsMarhToAttackSelf)
			{
				if (_attackingMarches.ContainsKey(marchId))
				{
					_attackingMarches.Remove(marchId);
				}
				_attackingMarches.Add(marchId, DetalizationLevel);
				DispatchChanges();
			}
		}

		/// <summary>
		/// Derived from the first Marquee building: the watchtower record's value v becomes 2v - 1,
		/// so 3 gives 5 and 1 gives 1. Without a user location or such a building the level is 0.
		/// </summary>
		private int DetalizationLevel
		{
			get
			{
				if (_locationModel.User)
				{
					Locations.LocationBuilding building = _locationModel.User.Get<Locations.Managers.LocationBuildingManager>().GetByType(BuildingType.Marquee, ListPool<Locations.LocationBuilding>.Pop()).FirstOrDefault();
					if (building != null)
					{
						return _watchTowerRecordMap.GetDetalizationLevel(building.Level) * 2 - 1;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// The refresh request does not change the object returned, which keeps the level it was
		/// converted with. Null comes back for a missing or non-matching march, or when no user
		/// march manager is attached.
		/// </summary>
		public EnemyMarchData GetMarch (int marchId)
		{
			if (_marchManager != null)
			{
				MapMarch march = _marchManager.Get(marchId);
				EnemyMarchData enemyMarch = Convert(march, DetalizationLevel);
				bool refresh = enemyMarch != null && enemyMarch.DetalizationLevel < DetalizationLevel;
				if (refresh)
				{
					_marchManager.UpdateEnemyMarches();
				}
				return enemyMarch;
			}
			return null;
		}

		public int GetEnemyMarchesCount ()
		{
			if(_offlineManager!=null)
				return _offlineManager.GetAllEnemyMarches().Count;
			if (_marchManager == null)
				return 0;
			// Counts with the same filter as GetAllMarches, so in the live branch the count equals
			// the list length.
			return _marchManager.GetMarches().Count(m => m.IsMarhToAttackSelf && m.Status == MarchStatus.Hike && !m.Disposed && m.RemainingTime >= 0);
		}

		public System.Collections.Generic.List<EnemyMarchData> GetAllMarches ()
		{
			if (_offlineManager != null)
				return _offlineManager.GetAllEnemyMarches();
			if (_marchManager != null)
			{
				System.Collections.Generic.List<EnemyMarchData> result = new System.Collections.Generic.List<EnemyMarchData>();
				// This filter covers every condition that Convert checks, so no null entries reach
				// the list and the Exists check below can read DetalizationLevel directly.
				System.Collections.Generic.IEnumerable<MapMarch> marches = _marchManager.GetMarches().Where(m => m.IsMarhToAttackSelf && m.Status == MarchStatus.Hike && !m.Disposed && m.RemainingTime >= 0);
				int detalizationLevel = DetalizationLevel;
				foreach (MapMarch march in marches)
				{
					result.Add(Convert(march, detalizationLevel));
				}
				bool refresh = result.Exists(temp => temp.DetalizationLevel < detalizationLevel);
				if (refresh)
				{
					_marchManager.UpdateEnemyMarches();
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Returns null unless the march is hiking toward the local player and is not disposed. The
		/// coordinates, sender, hero and empty bonus arrays set here are defaults. When attacking
		/// data exists, ProcessEnemyMarcher replaces the coordinates and unit total, the sender
		/// only if there is an owner, and each bonus list only if the data carries it;
		/// ProcessEnemyMarchers then adds the support marchers.
		/// </summary>
		private EnemyMarchData Convert(MapMarch march, int currentDetalizationLevel)
		{
			if (march == null || !march.IsMarhToAttackSelf || march.Status != MarchStatus.Hike || march.Disposed)
            {
                return null;
            }
			int detalizationLevel = _attackingMarches.ContainsKey(march.MarchId) ? _attackingMarches[march.MarchId] : currentDetalizationLevel;
		    var result = new EnemyMarchData
		    {
		        Id = march.MarchId,
		        AvatarEnemy = _playerInfo.UserAvatar,
		        Coordinates = march.Owner.coords,
		        CreatedTime = TimeManager.unscaledTime - march.PassedTime,
		        DetalizationLevel = detalizationLevel,
		        DurationTime = march.TotalTime,
		        Sender = new MapCampaignPlayerData
		        {
		            UserId = march.Owner.id,
		            Avatar = march.Owner.icon,
		            Name = march.Owner.name,
		            Hero = new MapCampaignHeroData(_heroManager.Icon, _heroManager.Name, _heroManager.Level),
		            Troops = GetTroops(march.Units),
		        },
		        HeroBonuses = new BuffRecord[0],
		        Bonuses = new BuffRecord[0],
		        Marchers = null,
		    };
		    ProcessEnemyMarcher(result, march.AttackingData);
			ProcessEnemyMarchers(result, march.AttackingData);
			return result;
		}

		/// <summary>
		/// Builds one EnemyMarcherData per support entry, in the same order; with no attacking data
		/// or no supports, Marchers stays null.
		/// </summary>
		private void ProcessEnemyMarchers(EnemyMarchData enemyMarch, MapAttackingMarch data)
		{
			if (data == null || data.supports == null)
			{
				return;
			}
			enemyMarch.Marchers = new EnemyMarcherData[data.supports.Length];
			int index = 0;
			foreach (MapAttackingMarch march in data.supports)
			{
				enemyMarch.Marchers[index] = new EnemyMarcherData();
				ProcessEnemyMarcher(enemyMarch.Marchers[index], march);
				index++;
			}
		}

		/// <summary>
		/// If the hero record is missing, the hero icon stays empty while name and level still come
		/// from the march. Buff ids are resolved through the buff record map into arrays of
		/// matching length.
		/// </summary>
		private void ProcessEnemyMarcher(EnemyMarcherData enemyMarcher, MapAttackingMarch march)
		{
			if (march == null)
			{
				return;
			}
			MapCampaignHeroData heroData = null;
			enemyMarcher.TotalUnits = march.totalUnitsCount;
			enemyMarcher.Coordinates = march.coords;
			if (march.heroInfo != null)
			{
				string icon = string.Empty;
				UnitRecord heroRecord = _unitRecordMap.GetById(march.heroInfo.unitId);
				if (heroRecord != null)
				{
					icon = heroRecord.GetLevelInfo(march.heroInfo.level).prefabQuestIcon;
				}
				heroData = new MapCampaignHeroData(icon, march.heroInfo.name, march.heroInfo.level);
			}
			if (march.owner != null)
				enemyMarcher.Sender = new MapCampaignPlayerData
			{
				UserId = march.owner.id,
				Avatar = march.owner.icon,
				Name = march.owner.name,
				Hero = heroData,
				Troops = GetTroops(march.units),
			};
			int bonusIndex = 0;
			if (march.heroBuffs != null)
			{
				enemyMarcher.HeroBonuses = new BuffRecord[march.heroBuffs.Length];
				foreach (int bonus in march.heroBuffs)
				{
					enemyMarcher.HeroBonuses[bonusIndex++] = _buffRecordMap.GetBuff(bonus);
				}
			}
			if (march.buffs != null)
			{
				enemyMarcher.Bonuses = new BuffRecord[march.buffs.Length];
				bonusIndex = 0;
				foreach (int bonus in march.buffs)
				{
					enemyMarcher.Bonuses[bonusIndex++] = _buffRecordMap.GetBuff(bonus);
				}
			}
		}

		/// <summary>
		/// Unlike the active-march version, an empty input also returns early; otherwise units are
		/// resolved through their records and sorted with ComparerTrainPosition.
		/// </summary>
		private TroopsData[] GetTroops(Common.Data.ItemLevelCount[] units)
		{
			if (units == null || units.Length <= 0)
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
	}
}
