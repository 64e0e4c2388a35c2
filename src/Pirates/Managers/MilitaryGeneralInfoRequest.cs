/*
 * Builds the military overview of the player's own location. It collects living troops, four
 * groups of building capacity with their bonuses, training speed and time bonuses, per-unit
 * training cost, march limits and speed, carrying capacity, resource collection bonuses,
 * infirmaries and healing speed. It uses the same deferral as the other location requests: without
 * a loaded user location it waits for the Loading event of the self location. Each list is filled
 * in turn, and the result is then published through Data. Most bonus lists go through FillBuffs,
 * which turns buff records into BonusStatistic rows.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.Records;
using Pirates.Types;
using Records;
using UnityEngine;

// MilitaryGeneralInfoRequest
// MilitaryGeneralInfoStatisticData
namespace Pirates.Managers
{
	public sealed class MilitaryGeneralInfoRequest : StatisticRequest<MilitaryGeneralInfoStatisticData>
	{
		[Inject] private LocationModel _locationModel;
		[Inject] private UnitRecordMap _unitRecordMap;
		[Inject] private BuffManager _buffManager;

		/// <summary>
		/// Null until the self location is handled; CreateData returns it as it stands.
		/// </summary>
		private MilitaryGeneralInfoStatisticData _data;

		protected override MilitaryGeneralInfoStatisticData CreateData()
		{
			if (_offlineManager != null)
			{
				return _offlineManager.CreateMilitaryGeneralInfoData();	
			}
			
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

		private void LocationModelOnLoading(Location location)
		{
			if (location.IsSelf)
			{
				// Unsubscribing first prevents later loads of the own location from rebuilding the
				// data.
				_locationModel.Loading -= LocationModelOnLoading;
				_data = new MilitaryGeneralInfoStatisticData();
				FillTroops(_data.Troops);
				FillBuildingCapacity(_data.BuildingsCapacity);
				FillTrainSpeedBonused(_data.TrainingSpeedBonuses);
				FillTrainTimeBonused(_data.TrainingTimeBonuses);
				FillTrainUnitCost(_data.TrainingUnitsCosts);
				FillMarchMaxQuantityBonuses(_data.MarchMaxQuantityBonuses);
				FillMarchSpeedBonuses(_data.MarchSpeedBonuses);
				FillCarryingCapacityBonuses(_data.CarryingCapacityBonuses);
				FillRecourcesCollectionBonuses(_data.RecourcesCollectionBonuses);
				FillHealers(_data.Healers);
				FillHealSpeedBonus(_data.HealSpeedBonuses);
				Data = _data;
			}
		}

		/// <summary>
		/// An actorId of 0 asks the buff manager for all actors; any other value uses the
		/// actor-specific query. When only is true, rows are kept only for records whose actorId
		/// equals actorId. With the default false, every returned record becomes a row.
		/// </summary>
		private void FillBuffs(List<BonusStatistic> list, GameObjectType gameObjectType, GameActionType gameActionType, BuffType buffType, int actorId = 0, bool only = false)
		{
			List<BuffRecord> records;
			if (actorId == 0)
			{
				records = _buffManager.GetBuffRecords(gameObjectType, gameActionType, buffType, ListPool<BuffRecord>.Pop());
			}
			else
			{
				records = _buffManager.GetBuffRecords(gameObjectType, gameActionType, actorId, buffType, ListPool<BuffRecord>.Pop());
			}
			
			foreach (var record in records)
			{
				// Equivalent to !only || record.actorId == actorId.
				if ((only && record.actorId == actorId) || !only)
				{
					list.Add(new BonusStatistic
					{
						Name = record.name,
						Type = AsBonusType(record),
						Value = record.value,
						ValueType = record.valueType
					});
				}
			}
			ListPool.Push(records);
		}

		private void FillHealSpeedBonus(List<BonusStatistic> list)
		{
			FillBuffs(list, GameObjectType.Unit, GameActionType.Recover, BuffType.Speed);
		}

		/// <summary>
		/// One row per infirmary, with its level and its level's capacity.
		/// </summary>
		private void FillHealers(List<BuildingStatistic> list)
		{
			var buildings = _locationModel.User.Get<LocationBuildingManager>()
				.GetByType(BuildingType.Infirmary, ListPool<LocationBuilding>.Pop());
			foreach (var building in buildings)
			{
				list.Add(new BuildingStatistic
				{
					Name = building.BuildingInfo.name,
					Capacity = building.BuildingLevelInfo.capacity,
					Level = building.Level,
				});
			}
			ListPool.Push(buildings);
		}

		private void FillGemsCollectionBonuses(List<BonusStatistic> list)
		{
			FillBuffs(list, GameObjectType.Resource, GameActionType.CollectDeposit, BuffType.Rate, 1);
		}

		private void FillRecourcesCollectionBonuses(List<BonusStatistic> list)
		{
			FillBuffs(list, GameObjectType.Resource, GameActionType.CollectDeposit, BuffType.Rate);
		}

		private void FillCarryingCapacityBonuses(List<BonusStatistic> list)
		{
			FillBuffs(list, GameObjectType.Unit, GameActionType.Undefined, BuffType.Capacity);
		}

		private void FillMarchSpeedBonuses(List<BonusStatistic> list)
		{
			// Restricted to march actor 7 through the actor-specific query.
			FillBuffs(list, GameObjectType.March, GameActionType.Move, BuffType.Speed, 7);
		}

		private void FillMarchMaxQuantityBonuses(List<BonusStatistic> list)
		{
			// The marquee parameter from the location buff manager becomes a building row, named
			// after the first marquee. The row is added only if at least one marquee exists; the
			// march buffs with BuffType.None are then appended in either case.
			var capacity = _locationModel.User.Get<LocationBuffManager>().GetBuildingParam(BuildingType.Marquee);
			var mr =
				_locationModel.User.Get<LocationBuildingManager>().GetByType(BuildingType.Marquee, ListPool<LocationBuilding>.Pop());
			if (mr.Count > 0)
			{
				var name = mr[0].BuildingInfo.name;
				// The name is copied before the pooled list goes back, so the row does not depend
				// on the list.
				ListPool.Push(mr);
				list.Add(new BonusStatistic
				{
					Name = name,
					Type = BonusType.Building,
					Value = capacity,
					ValueType = BuffMathType.VALUE
				});
			}
			FillBuffs(list, GameObjectType.March, GameActionType.Undefined, BuffType.None);
		}

		private void FillTrainUnitCost(List<MilitaryGeneralInfoUnitStatistic> list)
		{
			// Each entry pairs a unit record with one of its levels.
			var unitRecords = _unitRecordMap.UnitRecordLevels;
			foreach (var unit in unitRecords)
			{
				// Level 0 entries and hero records are left out, so only trainable unit levels
				// appear.
				if ((unit.level == 0) || unit.record.IsHero)
				{
					continue;
				}
				// Value is the Percent of the combined cost buff for producing this unit id at
				// this level.
				list.Add(new MilitaryGeneralInfoUnitStatistic
				{
					Name = unit.levelRecord.name,
					Value = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, unit.record.id, unit.level,
						BuffType.Cost, false).Percent,
				});
			}
		}

		private void FillTrainSpeedBonused(List<BonusStatistic> list)
		{
			FillBuffs(list, GameObjectType.Unit, GameActionType.Produce, BuffType.Speed);
		}

		private void FillTrainTimeBonused(List<BonusStatistic> list)
		{
			FillBuffs(list, GameObjectType.Unit, GameActionType.Produce, BuffType.Time);
		}

		/// <summary>
		/// The capacity group is added to the list before it is filled, so an empty group still
		/// appears when no building of that type exists. Every building adds its own row. For
		/// example, two barracks sharing one BuildingId give two building rows but a single lookup
		/// of bonuses.
		/// </summary>
		private void FillBuildingCapacityBy(List<BuildingCapacityStatistic> list, BuildingCapacityType type, BuildingType buildingType, GameObjectType gameObjectType)
		{
			var model = new BuildingCapacityStatistic(type);
			list.Add(model);
			var buildings = _locationModel.User.Get<LocationBuildingManager>().GetByType(buildingType,ListPool<LocationBuilding>.Pop());
			var filledIds = new HashSet<int>();
			foreach (var building in buildings)
			{
				model.Buildings.Add(new MilitaryBuildingStatistic
				{
					Name = building.BuildingInfo.name,
					Capacity = building.BuildingLevelInfo.capacity,
				});
				// Bonuses are looked up once for each distinct building id.
				if (filledIds.Add(building.BuildingId))
				{
					FillBuffs(model.Bonuses, gameObjectType, GameActionType.Undefined, BuffType.Capacity, building.BuildingId);
				}
			}
			ListPool.Push(buildings);
		}

		/// <summary>
		/// Four groups in fixed order; the marquee group reads its capacity buffs from march
		/// records, the others from building records.
		/// </summary>
		private void FillBuildingCapacity(List<BuildingCapacityStatistic> list)
		{
			FillBuildingCapacityBy(list, BuildingCapacityType.Tavern, BuildingType.Barrack, GameObjectType.Building);
			FillBuildingCapacityBy(list, BuildingCapacityType.Marquee, BuildingType.Marquee, GameObjectType.March);
			FillBuildingCapacityBy(list, BuildingCapacityType.Guild, BuildingType.PirateGuild, GameObjectType.Building);
			FillBuildingCapacityBy(list, BuildingCapacityType.Mast, BuildingType.Mainmast, GameObjectType.Building);
		}

		private void FillTroops(List<MilitaryGeneralInfoUnitStatistic> list)
		{
			// Collection is sorted in place with the unit record map's comparer before rows are
			// built, so the troop rows follow that order.
			var collection = _locationModel.User.Get<LocationTotalAliveUnits>().Collection;
			collection.Sort(_unitRecordMap.ComparerItemLevelCount);
			foreach (var info in collection)
			{
				list.Add(new MilitaryGeneralInfoUnitStatistic
				{
					Name = _unitRecordMap.GetById(info.id).GetLevelInfo(info.level).name,
					Value = info.count,
				});
			}
		}
	}

	/// <summary>
	/// Every list is readonly and created empty here; the request only adds to them.
	/// </summary>
	public sealed class MilitaryGeneralInfoStatisticData
	{
		public readonly List<MilitaryGeneralInfoUnitStatistic> Troops;
		public readonly List<BuildingCapacityStatistic> BuildingsCapacity;
		public readonly List<BonusStatistic> TrainingSpeedBonuses;
		public readonly List<BonusStatistic> TrainingTimeBonuses;
		public readonly List<MilitaryGeneralInfoUnitStatistic> TrainingUnitsCosts;
		public readonly List<BonusStatistic> MarchMaxQuantityBonuses;
		public readonly List<BonusStatistic> MarchSpeedBonuses;
		public readonly List<BonusStatistic> CarryingCapacityBonuses;
		public readonly List<BonusStatistic> RecourcesCollectionBonuses;
		public readonly List<BonusStatistic> GemsCollectionBonuses;
		public readonly List<BuildingStatistic> Healers;
		public readonly List<BonusStatistic> HealSpeedBonuses;

		public MilitaryGeneralInfoStatisticData()
		{
			Troops = new List<MilitaryGeneralInfoUnitStatistic>();
			BuildingsCapacity = new List<BuildingCapacityStatistic>();
			TrainingSpeedBonuses = new List<BonusStatistic>();
			TrainingTimeBonuses = new List<BonusStatistic>();
			TrainingUnitsCosts = new List<MilitaryGeneralInfoUnitStatistic>();
			MarchMaxQuantityBonuses = new List<BonusStatistic>();
			MarchSpeedBonuses = new List<BonusStatistic>();
			CarryingCapacityBonuses = new List<BonusStatistic>();
			RecourcesCollectionBonuses = new List<BonusStatistic>();
			GemsCollectionBonuses = new List<BonusStatistic>();
			Healers = new List<BuildingStatistic>();
			HealSpeedBonuses = new List<BonusStatistic>();
		}
	}

	public sealed class MilitaryGeneralInfoUnitStatistic
	{
		public string Name;
		public float Value;
	}

	/// <summary>
	/// Groups one building type's capacity rows with the capacity buffs found for those buildings.
	/// </summary>
	public sealed class BuildingCapacityStatistic
	{
		public readonly BuildingCapacityType Type;
		public readonly List<MilitaryBuildingStatistic> Buildings;
		public readonly List<BonusStatistic> Bonuses;

		public BuildingCapacityStatistic(BuildingCapacityType type)
		{
			Type = type;
			Buildings = new List<MilitaryBuildingStatistic>();
			Bonuses = new List<BonusStatistic>();
		}
	}

	public sealed class MilitaryBuildingStatistic
	{
		public string Name;
		public int Capacity;
	}
}
