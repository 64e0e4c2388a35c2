/*
 * Lazily finds islands of one type and level range within the user's search radius and publishes
 * them to observers. The first read of Data requests the map region around the user's coordinates.
 * When the region is ready and the user location has loaded, OnComplete filters the region's npcs,
 * users or deposits into navigator records. It then assigns Data, which calls SetChanged. Until
 * then Data is null, and observers learn of the result through the change notification.
 */
using System;
using Core;
using Injection;
using Locations;
using Managers;
using Pirates.Types;
using Records;
using System.Linq;
using Pirates.Components;
using Pirates.Managers;
using Pirates.Utilities;
using Locations.Managers;
using ArabicSupport;
using Object = UnityEngine.Object;
using Locations.Logics;
using Common;
using Records.Initialization;

namespace Map
{
	public sealed class MapNavigatorRequest : Observable, IMapNavigatorRequest<MapNavigatorData[]>
    {
		private OfflineManager _offlineManager;

		[Injection.Inject]
		private MapGridManager _gridManager;

		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject] 
		private MapManager _mapManager;

		[Injection.Inject]
		private PlayerInfo _playerInfo;
		
		[Injection.Inject]
		private MapDepositRecordMap _mapDepositRecordMap;

		[Injection.Inject]
		private MapNpcRecordMap _mapNpcRecordMap;

		[Injection.Inject]
		private TimeFormat _timeFormat;

		[Injection.Inject] 
		private MapNavigatorManager _mapNavigatorManager;

		[Injection.Inject] 
        private MapLocationSkinsRecordMap _mapLocationSkinsRecordMap;

		/// <summary>
		/// Search filter fixed at construction; levels are compared inclusively at both ends.
		/// </summary>
		private readonly MapIslandType _islandType;

		private readonly int _minLevel;

		private readonly int _maxLevel;

		/// <summary>
		/// Region returned by the grid request; OnComplete does nothing until it is set.
		/// </summary>
		private MapRegion _requestData;

		private MapNavigatorData[] _data;

		public MapNavigatorRequest(MapIslandType islandType, int minLevel, int maxLevel)
        {
	        _islandType = islandType;
	        _minLevel = minLevel;
	        _maxLevel = maxLevel;
        }

		public MapNavigatorData[] Data
		{
			get
            {
				// Only a null _data starts a lookup, so a finished search that produced an empty
				// array is kept and not requested again.
				if (_data == null) _data = CreateData();
				return _data;
			}
			set
            {
				_data = value;
				// Setting Data marks the request changed so observers can rebuild their lists.
				SetChanged();
			}
		}

		private MapNavigatorData[] CreateData()
		{
			if (_offlineManager != null)
			{
				return _offlineManager.GetIslands(_islandType, _minLevel, _maxLevel);
			}
			// Without a loaded user location OnComplete cannot read the Marquee radius, so the
			// Loading handler runs it again once a location loads.
			if (_locationModel.User == null)
			{
				_locationModel.Loading += LocationModelOnLoading;
			}		
		
			// The region is fetched with the radius from MapNavigatorManager; the filter below
			// reads the same Marquee radius again.
			var request = _gridManager.User.RequestRegion(_mapManager.UserCoords, _mapNavigatorManager.GetSearchRadius());
			if (request.Data == null)
			{
				request.COMPLETED += RequestCompleted;
			}
			else
			{
				// Region data that is already cached completes synchronously, so Data may be set
				// before this method returns. The getter then keeps that value.
				RequestCompleted(request.Data);
			}

			// Returns null while the region is still pending; the result then arrives through the
			// Data setter.
			return _data;
		}

		private void RequestCompleted(MapRegion mapRegion)
		{
			_requestData = mapRegion;
			OnComplete();
		}

		private void LocationModelOnLoading(Locations.Location location)
		{
			OnComplete();
		}
		
		private void OnComplete()
		{
			// Both inputs must be present, so whichever arrives last, the region callback or
			// location loading, produces the data.
			if (_requestData != null && _locationModel.User != null)
			{
				var marqueeBuilding = _locationModel.User.Get<LocationBuildingManager>().GetByType(BuildingType.Marquee).FirstOrDefault();
				if (marqueeBuilding != null)
				{
					var center = _mapManager.UserCoords;
					int radius = marqueeBuilding.BuildingLevelInfo.radius;
					int count = 0;
					
					if (_islandType == MapIslandType.Monster)
					{
						int length = _requestData.npcs != null ? _requestData.npcs.Length : 0;
						// The array is sized for every npc in the region and shrunk to the matches
						// afterwards: 10 npcs with 3 in range end as a 3-element array.
						_data = new MapNavigatorData[length];
						if (length > 0 && _requestData.npcs != null)
						{
							foreach (var npc in _requestData.npcs)
							{

								// An entry is kept when its absolute distance from the user is
								// within the radius and its level lies in [_minLevel, _maxLevel].
								if (Math.Abs(_mapManager.Distance(npc.coords, center)) <= radius &&
								    npc.level >= _minLevel && npc.level <= _maxLevel)
								{
									var record = _mapNpcRecordMap.Get(npc.id);
									_data[count] = new MapNpcNavigatorData
										{
											Coords = npc.coords,
											Distance = Math.Abs(_mapManager.Distance(center, npc.coords)),
											Id = npc.id,
											Hp = npc.hp,
											Level = npc.level,
											Icon = record.icon,
											Name = record.name,
											ServerId = npc.serverId,
											MaxHp = record.GetLevel(npc.level).hp,
											LifeTimeTo = 1000f
										};
									count++;
								}
							}
						}
						
						Array.Resize(ref _data, count);
						// Assigning through the property rather than the field is what triggers
						// SetChanged.
						Data = _data;
					} 
					else if (_islandType == MapIslandType.Base)
					{
						int length = _requestData.users != null ? _requestData.users.Length : 0;
						_data = new MapNavigatorData[length];
						if (length > 0 && _requestData.users != null)
						{
							foreach (var user in _requestData.users)
							{
								if (Math.Abs(_mapManager.Distance(user.coords, center)) <= radius &&
								    user.level >= _minLevel && user.level <= _maxLevel)
								{
									_data[count] = new MapUserNavigatorData
										{
											Coords = user.coords,
											Distance = Math.Abs(_mapManager.Distance(center, user.coords)),
											Id = user.id,
											Icon = user.icon,
											Name = user.name,
											Shield = user.Shield,
											ServerId = user.serverId,
											BaseIcon = _mapLocationSkinsRecordMap.Get(user.skinId, user.commandCenterLevel).icon,
											BaseLevel = user.commandCenterLevel,
											ClanId = user.clanInfo != null ? user.clanInfo.id : 0
										};
									
									count++;
								}
							}
						}

						Array.Resize(ref _data, count);
						Data = _data;
					}
					else
					{
						int length = _requestData.deposits != null ? _requestData.deposits.Length : 0;
						_data = new MapNavigatorData[length];
						if (length > 0 && _requestData.deposits != null)
						{
							foreach (var deposit in _requestData.deposits)
							{
								if (Math.Abs(_mapManager.Distance(deposit.coords, center)) <= radius &&
								    deposit.level >= _minLevel && deposit.level <= _maxLevel)
								{
									var record = _mapDepositRecordMap.Get(deposit.id);
									// Resource island types keep only deposits whose record
									// resourceId equals the number paired with that type.
									if (_islandType == MapIslandType.Gem && record.resourceId != 1) continue;
									if (_islandType == MapIslandType.Food && record.resourceId != 2) continue;
									if (_islandType == MapIslandType.Gold && record.resourceId != 6) continue;
									if (_islandType == MapIslandType.Iron && record.resourceId != 4) continue;
									if (_islandType == MapIslandType.Stone && record.resourceId != 5) continue;
									if (_islandType == MapIslandType.Wood && record.resourceId != 3) continue;
									// Monster_Base searches keep only Npc-type deposits, and every
									// other deposit search excludes them.
									if (_islandType == MapIslandType.Monster_Base && record.type != DepositType.Npc) continue;
									if (_islandType != MapIslandType.Monster_Base && record.type == DepositType.Npc) continue;
									
									// Icon comes from the record's levels entry indexed by deposit
									// level; Name is the owner's name when OwnerId is above -1,
									// otherwise the record name.
									_data[count] = new MapDepositNavigatorData
										{
											Coords = deposit.coords,
											Distance = Math.Abs(_mapManager.Distance(center, deposit.coords)),
											Id = deposit.id,
											Icon = record.levels[deposit.level].icon,
											Level = deposit.level,
											OwnerId = deposit.OwnerId,
											Name = deposit.OwnerId > -1 ? deposit.OwnerName : record.name,
											ServerId = deposit.serverId,
											ResourcesLeft = deposit.resourcesLeft,
											OwnerClanId = deposit.OwnerClanId,
											OwnerIcon = deposit.OwnerIcon,
											OwnerName = deposit.OwnerName,
											ResourceId = record.resourceId
										};
									
									count++;
								}
							}
						}

						Array.Resize(ref _data, count);
						Data = _data;
					}
				}
				else
				{
					// With no Marquee building the result is an empty, non-null array, so the
					// getter does not start another lookup.
					Data = new MapNavigatorData[0];
				}
			}
		}
	}
}
