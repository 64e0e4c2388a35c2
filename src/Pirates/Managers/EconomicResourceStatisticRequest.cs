/*
 * Builds the statistics for one resource in the player's own location: the stored amount, the
 * vault that holds it, the production bonuses, the mines that produce it and, for food only, the
 * units that eat it. CreateData either returns offline data or reads the user location. If that
 * location is not loaded yet, it subscribes to the Loading event and returns nothing for now. The
 * result is built later and published through Data. The same handler runs at once when the
 * location is already present. The small data classes at the end are shared with the other
 * statistic requests.
 */
using System;
using System.Collections.Generic;
using Constants;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.Records;
using Pirates.Types;
using Types;

namespace Pirates.Managers
{
	public sealed class EconomicResourceStatisticRequest : StatisticRequest<EconomicResourceStatisticData>
	{
		[Inject] private LocationModel _locationModel;
		[Inject] private ItemManager _itemManager;
		[Inject] private BuffManager _buffManager;
		[Inject] private VIPManager _vipManager;
		[Inject] private UnitRecordMap _unitRecordMap;
		/// <summary>
		/// Set once in the constructor; it selects the vault rule, the food-only units list, the
		/// mines and the buff records below.
		/// </summary>
		private readonly int _resourceId;
		/// <summary>
		/// Stays null until LocationModelOnLoading handles the self location, so CreateData returns
		/// null whenever it has to wait for loading.
		/// </summary>
		private EconomicResourceStatisticData _data;

		public EconomicResourceStatisticRequest(int resourceId)
		{
			_resourceId = resourceId;
		}

		protected override EconomicResourceStatisticData CreateData()
		{
			// With an offline manager no location is read and nothing is subscribed.
			if (_offlineManager != null)
			{
				return _offlineManager.CreateEconomicResourceData(_resourceId);	
			}
			
			// No user location yet, so the build is deferred until the Loading event reports the
			// player's own location.
			if (_locationModel.User == null)
			{
				_locationModel.Loading += LocationModelOnLoading;
			}
			else
			{
				LocationModelOnLoading(_locationModel.User);
			}
			return _data;
		}

		/// <summary>
		/// Ignores other locations that load; for the self location it unsubscribes first, so a
		/// later load does not rebuild and republish the data.
		/// </summary>
		private void LocationModelOnLoading(Location location)
		{
			if (location.IsSelf)
			{
				_locationModel.Loading -= LocationModelOnLoading;
               // Food gets the FoodResourceStatisticData subtype because only it carries a Units
               // list; every other resource uses the base type.
               if (_resourceId == ResourceId.Food)
               {
                  var data = new FoodResourceStatisticData
                  {
                     ResourceId = _resourceId,
                     Name = ResourceId.GetKeyName(_resourceId),
                     Available = _itemManager.UserStorage.GetItemValue(_resourceId, 1),
                     VaultBuilding = GetVault()
                  };
                  FillUnits(data.Units);
                  _data = data;
               }
               else
               {
                  _data = new EconomicResourceStatisticData(_resourceId)
                  {
                    ResourceId = _resourceId,
                     Name = ResourceId.GetKeyName(_resourceId),
                     Available = _itemManager.UserStorage.GetItemValue(_resourceId, 1),
                     VaultBuilding = GetVault()
                  };
               }
               // Both lists are filled through _data after the branch, so they apply to food and
               // non-food results alike.
               FillIncreaseProductionBonuses(_data.IncreaseProductionBonuses);      
               FillProductionBuildings(_data.ProductionBuildings);
					// Publishing happens only after every list is filled, so a subscriber to Data
					// never sees a half-built result.
					Data = _data;
			}
		}

		/// <summary>
		/// Array.Sort reorders the Statistics array itself, so that array stays sorted by level and
		/// train position after this call.
		/// </summary>
		private void FillUnits(List<UnitStatistic> list)
		{
			var availableStatistics = _locationModel.User.Get<LocationUnitEatLogic>().Statistics;
			Array.Sort(availableStatistics, new UnitComparer(_unitRecordMap));
			foreach (var statistic in availableStatistics)
			{
				list.Add(new UnitStatistic
				{
					Name = _unitRecordMap.GetById(statistic.id).GetLevelInfo(statistic.level).name,
					Consumption = (float)statistic.upkeepBuffed,
					Quantity = statistic.count
				});
			}
		}

		/// <summary>
		/// Takes every resource mine in the location and keeps only those whose building info names
		/// this resource; the pooled list is returned to the pool after the loop.
		/// </summary>
		private void FillProductionBuildings(List<EconomicBuildingStatistic> list)
		{
         var buildings = _locationModel.User.Get<LocationBuildingManager>().GetByType(BuildingType.ResourceMine, ListPool<LocationBuilding>.Pop());
			foreach (var building in buildings)
			{
				if (building.BuildingInfo.resourceId == _resourceId)
				{
					list.Add(new EconomicBuildingStatistic
					{
						Name = building.BuildingInfo.name,
						Capacity = building.BuildingLevelInfo.capacity,
						Production = building.BuildingLevelInfo.hourlyRate,
						Level = building.Level
					});
				}
			}
			ListPool.Push(buildings);
		}

		/// <summary>
		/// Collects the rate buffs on producing this resource; each record becomes one bonus row,
		/// and the pooled list goes back to the pool.
		/// </summary>
		private void FillIncreaseProductionBonuses(List<BonusStatistic> list)
		{
			var records = _buffManager.GetBuffRecords(GameObjectType.Resource, GameActionType.Produce, _resourceId,
				BuffType.Rate, ListPool<BuffRecord>.Pop());
			foreach (var record in records)
			{
				list.Add(new BonusStatistic
				{
					Name = record.name,
					Type = AsBonusType(record),
					Value = record.value,
               ValueType = record.valueType
				});
			}
		   ListPool.Push(records);
		}

		/// <summary>
		/// Gold has no vault entry. Otherwise the capacity is the location-wide vault capacity from
		/// the buff manager, while the level and name come from the first vault enumerated. With
		/// vaults at levels 3 and 5, the reported level is whichever is listed first. The result is
		/// null when the location has no vault.
		/// </summary>
		private EconomicBuildingStatistic GetVault()
		{
			if(_resourceId==ResourceId.Gold) {
				return null;
			}

			var location = _locationModel.User;
         var capacityByType = location.Get<LocationBuffManager>().GetBuildingCapacity(BuildingType.Vault);

			int lvl = 0;
			string Name = null;
			int vaultBulidingCount = 0;
         var vaults = location.Get<LocationBuildingManager>().GetByType(BuildingType.Vault, ListPool<LocationBuilding>.Pop());
			vaultBulidingCount = vaults.Count;
			foreach (var building in vaults)
			{
				lvl = building.Level;
				Name = building.BuildingInfo.name;
				break;
         }
         ListPool.Push(vaults);

			if(vaultBulidingCount!=0) {
				EconomicBuildingStatistic statistic = new EconomicBuildingStatistic();
				statistic.Level = lvl;
				statistic.Capacity = (int)capacityByType;
				statistic.Name = Name;
				statistic.Production = 0;
				return statistic;
			}else {
				return null;
			}
		}

      /// <summary>
      /// Orders unit statistics by level ascending, then by the record's trainPosition ascending. A
      /// level 1 unit sorts before any level 2 unit; within one level, trainPosition 2 comes before
      /// 4. Equal level and position compare as 0.
      /// </summary>
      private class UnitComparer : IComparer<LocationUnitEatLogic.Statistic>
      {
			private readonly  UnitRecordMap _recordMap;
         
			public UnitComparer(UnitRecordMap recordMap)
			{
				_recordMap = recordMap;
         }

         public int Compare(LocationUnitEatLogic.Statistic left, LocationUnitEatLogic.Statistic right)
			{
				if (left.level > right.level)
				{
					return 1;
				}

				if (left.level < right.level)
				{
					return -1;
				}

				if (_recordMap.GetById(left.id).trainPosition > _recordMap.GetById(right.id).trainPosition)
				{
					return 1;
				}

				if (_recordMap.GetById(left.id).trainPosition < _recordMap.GetById(right.id).trainPosition)
				{
					return -1;
				}
				return 0;
			}
      }

	}

	/// <summary>
	/// Resources is created once here and is readonly; callers add to it rather than replace it.
	/// </summary>
	public sealed class EconomicStatisticData
	{
		public readonly List<ShortResourceStatisticData> Resources;
		

		public EconomicStatisticData()
		{
			Resources = new List<ShortResourceStatisticData>();
		}
	}

	public class ShortResourceStatisticData
	{
		public int ResourceId;
		public string Name;
		/// <summary>
		/// Hourly rate rounded to an integer by EconomicStatisticRequest.
		/// </summary>
		public int Value;

	}

	public sealed class EconomicBuildingStatistic : BuildingStatistic
	{
	   /// <summary>
	   /// Hourly rate for a mine; always 0 for the vault entry built by GetVault.
	   /// </summary>
	   public float Production;
	}

	public sealed class BonusStatistic
	{
		public BonusType Type;
		public string Name;
		public float Value;
		public BuffMathType ValueType;
	}

	public sealed class UnitStatistic
	{
		public string Name;
		public int Quantity;
		public float Consumption;
	}
}
