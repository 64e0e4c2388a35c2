/*
 * Gathers hero statistics straight from the hero, inventory, item and buff managers, so unlike the
 * location-based requests it never waits for loading and returns its result directly. It records
 * level and experience, energy with its limit bonuses, and inventory counts. Seven bonus lists are
 * each filled by FillBy from buff records chosen by actor type, action and buff type. The data
 * classes declared first hold the result and create all their lists up front, so FillBy can add to
 * them.
 */
using Constants;
using Injection;
using Locations;
using Pirates.Records;
using Records;
using Pirates.Types;
using Types;
using UnityEngine;

// HeroStatisticRequest
// HeroStatisticData
namespace Pirates.Managers
{
	public sealed class HeroStatisticData
	{
		public int Level;
		/// <summary>
		/// Null when the hero is at maximum level; otherwise one above the current level.
		/// </summary>
		public int? NextLevel;
		public long Exp;
		/// <summary>
		/// Taken from the current experience info's MaxLevelPoint, i.e. the experience cap of the
		/// present level.
		/// </summary>
		public long NextExp;
		public HeroInventoryStatistic Inventory;
		public HeroEnergyStatistic Energy;

		public readonly System.Collections.Generic.List<BonusStatistic> EnergyConsumptionBonuses;
		public readonly System.Collections.Generic.List<BonusStatistic> EnergyRecoveryBonuses;
		public readonly System.Collections.Generic.List<BonusStatistic> SpeedBonuses;
		public readonly System.Collections.Generic.List<BonusStatistic> DamageBonuses;
		public readonly System.Collections.Generic.List<BonusStatistic> SerialAttackQuantityBonuses;
		public readonly System.Collections.Generic.List<BonusStatistic> MonsterEasingBonuses;
		public readonly System.Collections.Generic.List<BonusStatistic> CriticalHitBonuses;

		public HeroStatisticData()
		{
			EnergyConsumptionBonuses = new System.Collections.Generic.List<BonusStatistic>();
			EnergyRecoveryBonuses = new System.Collections.Generic.List<BonusStatistic>();
			SpeedBonuses = new System.Collections.Generic.List<BonusStatistic>();
			DamageBonuses = new System.Collections.Generic.List<BonusStatistic>();
			SerialAttackQuantityBonuses = new System.Collections.Generic.List<BonusStatistic>();
			MonsterEasingBonuses = new System.Collections.Generic.List<BonusStatistic>();
			CriticalHitBonuses = new System.Collections.Generic.List<BonusStatistic>();
			// These defaults are replaced when CreateData uses an object initializer, which runs
			// after this constructor.
			Inventory = new HeroInventoryStatistic();
			Energy = new HeroEnergyStatistic();
		}
	}

	public sealed class HeroInventoryStatistic
	{
		public int ItemsQuantity;
		public int MaterialsQuantity;
		public int RunesQuantity;
		public int ItemsSlotByDefaultQuantity;
		public int ItemsSlotAdditionalQuantity;
	}

	public sealed class HeroEnergyStatistic
	{
		public int QuantityByDefault;
		public readonly System.Collections.Generic.List<BonusStatistic> Bonuses;

		public HeroEnergyStatistic()
		{
			Bonuses = new System.Collections.Generic.List<BonusStatistic>();
		}
	}

	/// <summary>
	///     Statistic about hero info
	/// </summary>
	public sealed class HeroStatisticRequest : StatisticRequest<HeroStatisticData>
	{
		[Inject] private HeroManager _heroManager;
		[Inject] private BuffManager _buffManager;
		[Inject] private HeroInventoryManager _inventoryManager;
		[Inject] private ItemManager _itemManager;
		[Inject] private ItemsMap _itemsMap;

		protected override HeroStatisticData CreateData()
		{
			if (_offlineManager != null)
			{
				// With an offline manager nothing is read from the hero managers.
				return _offlineManager.CreateHeroData();	
			}

			var data = new HeroStatisticData
			{
				Level = _heroManager.Level,
				Energy = GetEnergy(),
				Exp = _heroManager.Experience,
				NextExp = _heroManager.ExperienceInfo.MaxLevelPoint,
				Inventory = GetInventory(),
				NextLevel = null
			};
			// NextLevel is left null at max level, so consumers can tell that no further level
			// exists.
			if (!_heroManager.IsMaxLevel)
			{
				data.NextLevel = _heroManager.Level + 1;
			}

            FillBy(data.CriticalHitBonuses, GameObjectType.Hero, GameActionType.AttackNpc, BuffType.CritDamageChance, null);
			FillBy(data.DamageBonuses, GameObjectType.Hero, GameActionType.AttackNpc, BuffType.DamageBuff, null);
			FillBy(data.EnergyConsumptionBonuses, GameObjectType.Hero, GameActionType.AttackNpc, BuffType.Cost, null);
			FillBy(data.EnergyRecoveryBonuses, GameObjectType.Hero, GameActionType.Recharge, BuffType.Rate, null);
			FillBy(data.MonsterEasingBonuses, GameObjectType.Hero, GameActionType.AttackNpc, BuffType.ArmorDebuff, null);
			FillBy(data.SerialAttackQuantityBonuses, GameObjectType.Hero, GameActionType.AttackNpc, BuffType.SustainedHitsLimit, null);
			// Speed bonuses come from march move buffs, narrowed to records whose actorId is 1;
			// every other list keeps all matching records.
			FillBy(data.SpeedBonuses, GameObjectType.March, GameActionType.Move, BuffType.Speed, 1);
			return data;
		}

		/// <summary>
		/// A null actorId keeps every record returned for the actor type, action and buff type. A
		/// value keeps only records with that actorId. The pooled list is returned to the pool once
		/// the rows are copied.
		/// </summary>
		private void FillBy(System.Collections.Generic.List<BonusStatistic> list, GameObjectType actorType, GameActionType actionType, BuffType buffType, int? actorId = null)
		{
			var records = _buffManager.GetBuffRecords(actorType, actionType, buffType, ListPool<BuffRecord>.Pop());
			foreach (var record in records)
			{
				if (actorId.HasValue && record.actorId != actorId.Value)
				{
					continue;
				}
				list.Add(new BonusStatistic
				{
					Name = record.name,
					Type = AsBonusType(record),
					ValueType = record.valueType,
					Value = record.value
				});
			}
			ListPool.Push(records);
		}

		private HeroInventoryStatistic GetInventory()
		{
			var data = new HeroInventoryStatistic
			{
				ItemsQuantity = _inventoryManager.InventoryCount,
				ItemsSlotByDefaultQuantity = GameConstants.InventorySize,
				ItemsSlotAdditionalQuantity = _heroManager.InventorySize - GameConstants.InventorySize,
				MaterialsQuantity = _itemManager.UserStorage.GetItemsCountByType(3),
				RunesQuantity =
					_itemManager.UserStorage.GetItemsCountByType(7)
			};
			return data;
		}

		private HeroEnergyStatistic GetEnergy()
		{
			// A hero without a UnitLevel reports 0 default energy rather than failing.
			var defaultQuantity = _heroManager.UnitLevel != null ? _heroManager.UnitLevel.energy : 0;
			var data = new HeroEnergyStatistic
			{
				QuantityByDefault = defaultQuantity,
			};
			// Energy limit buffs have no specific action, hence GameActionType.Undefined.
			FillBy(data.Bonuses, GameObjectType.Hero, GameActionType.Undefined, BuffType.EnergyLimit, null);
			return data;
		}
	}
}
