/*
 * Builds the military general info window by appending containers to EconomyDetails in a fixed
 * order: troop totals, building capacities, training speed and time, training costs, march,
 * carrying, collection, healers and heal speed. The helpers here skip sections with nothing to
 * show. That covers no troops, no healers, training costs summing to zero, or a capacity type with
 * neither buildings nor bonuses.
 */
using System.Collections.Generic;
using System.Linq;
using Pirates.Managers;
using Pirates.UI.Models;
using UnityEngine;
using Locations.PathSearchers;

namespace Pirates.UI.Mediators 
{
	public sealed class MilitaryGeneralInfoBuilder : StatisticsBuilder<MilitaryGeneralInfoStatisticData, StatisticsDetailWindowModel>
	{
		public MilitaryGeneralInfoBuilder(IStatisticRequest<MilitaryGeneralInfoStatisticData> request) : base(request)
		{
		}

		protected override StatisticsDetailWindowModel BuildModel(MilitaryGeneralInfoStatisticData data)
		{
			var result = new StatisticsDetailWindowModel();
			result.Title = BuildDefaultString(UIText.Statistics, "general_info");			
			
			BuildTroopsTotal(result, data);
			BuildBuildingsCapacity(result, data);
			BuildContainerStatisticsValue(result.EconomyDetails, "training_speed", data.TrainingSpeedBonuses);
			BuildContainerStatisticsValue(result.EconomyDetails, data.TrainingTimeBonuses);
			BuildTrainingUnits(result, data);
			BuildContainerStatisticsRoundValue(result.EconomyDetails, "march_max_quantity", data.MarchMaxQuantityBonuses);
			BuildContainerStatisticsValue(result.EconomyDetails, "march_speed", data.MarchSpeedBonuses);
			BuildContainerStatisticsValue(result.EconomyDetails, "carrying_capacity", data.CarryingCapacityBonuses);
			BuildContainerStatisticsValue(result.EconomyDetails, "resources_collection", data.RecourcesCollectionBonuses);
			BuildContainerStatisticsValue(result.EconomyDetails, "gems_collection", data.GemsCollectionBonuses);
			BuildHealers(result, data);
			BuildContainerStatisticsValue(result.EconomyDetails, "heal_speed", data.HealSpeedBonuses);
			return result;
		}

		private void BuildTrainingUnits(StatisticsDetailWindowModel result, MilitaryGeneralInfoStatisticData data)
		{
			// The whole section is skipped when the costs sum to zero, which also happens when
			// opposite values such as 5 and -5 cancel. Otherwise zero entries are omitted and each
			// cost is shown as the negative of its absolute value.
			var count = data.TrainingUnitsCosts.Sum(temp => temp.Value);
			if (count == 0f)
			{
				return;
			}
			
			var container = BuildContainerStatisticsValue(result.EconomyDetails, "training_cost", string.Empty, false);
			foreach (var unit in data.TrainingUnitsCosts)
			{
				if (unit.Value == 0)
				{
					continue;
				}
				container.Items.Add(BuildBonusStatisticsValue(unit.Name, -Mathf.Abs(unit.Value)));
			}
		}
		
		private void BuildHealers(StatisticsDetailWindowModel result, MilitaryGeneralInfoStatisticData data)
		{
			if (data.Healers.Count == 0)
			{
				return;
			}

			var totalItem = BuildThreeColumnsContainerStatisticsValue(result.EconomyDetails,
				"healer_unit_capacity", this.BuildValue(CalculateHealersCapacity(data.Healers)), false);
			totalItem.Header = new ThreeColumnsStatisticsValue(string.Empty, _localizationManager.Get("building"),
				_localizationManager.Get("capacity"), _localizationManager.Get(UIText.Lvl_b), StatisticsColor.Yellow);
			foreach (var building in data.Healers)
			{
				totalItem.Items.Add(BuildThreeColumnsStatisticsValue(building.Name, building.Capacity, building.Level));
			}
		}

		private int CalculateHealersCapacity(List<BuildingStatistic> healers)
		{
			return healers.Sum(temp => temp.Capacity);
		}
		
		private void BuildBuildingsCapacity(StatisticsDetailWindowModel result, MilitaryGeneralInfoStatisticData data)
		{
			// Every capacity type in the data must be one of these four keys, or the lookup below
			// throws KeyNotFoundException.
			var map = new Dictionary<BuildingCapacityType, string>();
			map.Add(BuildingCapacityType.Tavern, "tavern_capacity");
			map.Add(BuildingCapacityType.Marquee, "marquee_capacity");
			map.Add(BuildingCapacityType.Guild, "guild_capacity");
			map.Add(BuildingCapacityType.Mast, "mast_capacity");
			
			foreach (var statistic in data.BuildingsCapacity)
			{
				if (statistic.Bonuses.Count == 0 && statistic.Buildings.Count == 0)
				{
					continue;
				}

				// The container total is the bonus-adjusted capacity, followed by one row per
				// building and one per bonus.
				var container = this.BuildContainerStatisticsValue(result.EconomyDetails,
					map[statistic.Type], BuildValue(CalculateBuildingCapacity(statistic)), false);
				foreach (var building in statistic.Buildings)
				{
					container.Items.Add(BuildStatisticsValue(BuildDefaultWithSpaceString("building", building.Name), building.Capacity));
				}
				
				foreach (var bonus in statistic.Bonuses)
				{
					container.Items.Add(BuildBonusStatisticsValue(bonus));
				}
			}
		}

		private float CalculateBuildingCapacity(BuildingCapacityStatistic data)
		{
			var result = data.Buildings.Sum(temp => temp.Capacity);
			var bonuses = data.Bonuses.Sum(temp => temp.Value);
			// Bonuses are percentages applied to the summed capacity. For example, buildings of
			// 200 and 300 with bonuses 10 and 5 give 500 + 500 * 15 / 100 = 575.
			return result + (result * bonuses) / 100f;
		}

		private void BuildTroopsTotal(StatisticsDetailWindowModel result, MilitaryGeneralInfoStatisticData data)
		{
			if (data.Troops.Count == 0)
			{
				return;
			}
			
			var container = this.BuildContainerStatisticsValue(result.EconomyDetails, "troops_total", BuildValue(CalculateTotalUnits(data)), false);
			foreach (var troopType in data.Troops)
			{
				container.Items.Add(BuildStatisticsValue(troopType.Name, troopType.Value));
			}
		}
		
		private int CalculateTotalUnits(MilitaryGeneralInfoStatisticData data)
		{
			// Troop counts are summed and rounded to a whole number with MathHelper.Round for the
			// container total.
			return MathHelper.Round(data.Troops.Sum(temp => temp.Value));
		}
	}
}
