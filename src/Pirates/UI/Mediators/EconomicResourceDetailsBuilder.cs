/*
 * Builds the detail window for one resource. It produces a header with total production and
 * general rows for production, troop consumption (food only), available amount and capacities. It
 * then adds containers for production bonuses, producing buildings and, for food, per-unit troop
 * consumption. Production is the summed building output raised first by additive bonuses and then
 * by multiplicative-percent bonuses. For food, troop consumption is subtracted to give the header
 * total. Food data must be a FoodResourceStatisticData, since the food-specific steps test for or
 * cast to that type.
 */
using System.Collections.Generic;
using System.Linq;
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators 
{
	public sealed class EconomicResourceDetailsBuilder : StatisticsBuilder<EconomicResourceStatisticData, StatisticsDetailWindowModel>
	{
		public EconomicResourceDetailsBuilder(IStatisticRequest<EconomicResourceStatisticData> request) : base(request)
		{
		}

		protected override StatisticsDetailWindowModel BuildModel(EconomicResourceStatisticData data)
		{
			var model = new StatisticsDetailWindowModel();
			var modelTitle = _localizationManager.Get(data.Name);
			model.Title = BuildDefaultString(UIText.Statistics, modelTitle);
			var production = CalculateTotalProduction(data);
			// The header icon comes from the resource icon map by resource id. The final flag is
			// set when total production is negative, e.g. food producing 100 while troops consume
			// 150 gives -50.
			model.ResourceEconomyHeader = new ContainerStatisticsWithIconValue(data.ResourceId, _localizationManager.Get("res_production_" + data.Name),
				BuildValue(production), _spriteManager.GetAsyncSprite(_resourceIconsMap[data.ResourceId]), production < 0f);
			BuildResourceBalance(model, data);
			BuildIncreaseProdction(model, data);
			BuildDevelopResourceByBuildings(model, data);
			// The as-cast gives null for non-food data, and the method then adds nothing.
			BuildFoodTroopsConsuming(model, data as FoodResourceStatisticData);
			return model;
		}

		private float CalculateTotalProduction(EconomicResourceStatisticData data)
		{
			return data is FoodResourceStatisticData
				? CalculateProduction(data) - CalculateTroopsConsuming(data as FoodResourceStatisticData)
				: CalculateProduction(data);
		}

		/// <summary>
		/// Additive bonuses are summed as percent and applied first, then multiplicative-percent
		/// bonuses apply to that result. For example, buildings producing 100 with additive bonuses
		/// 10 and 20 give 100 + 30 = 130, and a 10 MULT_PERCENT bonus then gives 130 + 13 = 143.
		/// Empty lists give zero.
		/// </summary>
		private float CalculateProduction(EconomicResourceStatisticData data)
		{
			var production = data.ProductionBuildings.Sum(temp => temp.Production);
			var b = data.IncreaseProductionBonuses
				.Where(temp => temp.ValueType != BuffMathType.MULT_PERCENT)
				.Sum(temp => temp.Value) / 100f;
			var result = production + (production * b);
			var multPercent = data.IncreaseProductionBonuses
				.Where(temp => temp.ValueType == BuffMathType.MULT_PERCENT)
				.Sum(temp => temp.Value) / 100f;
			return result + (result * multPercent);
		}
		
		private void BuildFoodTroopsConsuming(StatisticsDetailWindowModel result, FoodResourceStatisticData data)
		{
			if (data == null || data.Units.Count == 0)
			{
				return;
			}
			
			var totalItem = BuildThreeColumnsContainerStatisticsValue(result.EconomyDetails, "res_troops_consuming",
				BuildValue(-CalculateTroopsConsuming(data)), true);
			totalItem.Header = new ThreeColumnsStatisticsValue(string.Empty, _localizationManager.Get("troops"), _localizationManager.Get("consumption"), _localizationManager.Get(UIText.QUANTITY), StatisticsColor.Yellow);

			foreach (var unit in data.Units)
			{
				totalItem.Items.Add(BuildThreeColumnsStatisticsValue(unit.Name, -unit.Consumption, unit.Quantity));
			}
		}

		private void BuildIncreaseProdction(StatisticsDetailWindowModel result, EconomicResourceStatisticData data)
		{
			if (data.IncreaseProductionBonuses.Count == 0)
			{
				return;
			}

			var name = string.Format("{0}_{1}", "increase_production", data.Name);
			this.BuildContainerStatisticsValue(result.EconomyDetails, _localizationManager.Get(name), data.IncreaseProductionBonuses);
		}

		private void BuildDevelopResourceByBuildings(StatisticsDetailWindowModel result, EconomicResourceStatisticData data)
		{
			if (data.ProductionBuildings.Count == 0)
			{
				return;
			}
			
			var totalItem = BuildThreeColumnsContainerStatisticsValue(result.EconomyDetails, "bldngs", string.Empty, false);
			totalItem.Header = new ThreeColumnsStatisticsValue("bldng", _localizationManager.Get("bldng"), _localizationManager.Get("production"), _localizationManager.Get(UIText.Lvl_b), StatisticsColor.Yellow);

			foreach (var bld in data.ProductionBuildings)
			{
				totalItem.Items.Add(BuildThreeColumnsStatisticsValue(bld.Name, bld.Production, bld.Level));
			}
		}

		private void BuildResourceBalance(StatisticsDetailWindowModel result, EconomicResourceStatisticData data)
		{
			// For food the production label key gets an _h suffix.
			var sulfa = data.ResourceId == (int)Pirates.Types.ResourceType.FOOD ? "_h" : string.Empty;
			
			result.GeneralItems.Add(BuildStatisticsValue("res_production_" + data.Name + sulfa,
				CalculateProduction(data)));
			
			// The explicit cast throws if data with the food id is not a
			// FoodResourceStatisticData.
			if (data.ResourceId == (int)Pirates.Types.ResourceType.FOOD)
			{
				result.GeneralItems.Add(BuildStatisticsValue("res_troops_consuming",
					-CalculateTroopsConsuming((FoodResourceStatisticData)data)));
			}
			
			result.GeneralItems.Add(BuildStatisticsValue(UIText.Available, data.Available));

			// Buildings sharing a name produce one capacity row showing their summed capacity,
			// placed where the first of them occurs. For example, two same-named buildings with
			// capacities 500 and 700 give a single row of 1200.
			var hashSet = new HashSet<string>();
			foreach (var item in data.ProductionBuildings)
			{
				if (hashSet.Contains(item.Name))
				{
					continue;
				}
				
				hashSet.Add(item.Name);
				result.GeneralItems.Add(BuildBuilding(item, CalculateBuildingCapacity(item, data)));
			}

			// Gold gets no vault row, and neither does a resource without a vault building.
			if (data.ResourceId != (int)Pirates.Types.ResourceType.GOLD && data.VaultBuilding != null)
			{
				result.GeneralItems.Add(BuildBuilding(data.VaultBuilding, data.VaultBuilding.Capacity));
			}
		}

		private float CalculateTroopsConsuming(FoodResourceStatisticData data)
		{
			return data.Units.Sum(temp => temp.Consumption);
		}

		private int CalculateBuildingCapacity(EconomicBuildingStatistic building, EconomicResourceStatisticData data)
		{
			return data.ProductionBuildings.Where(temp => temp.Name.Equals(building.Name)).Sum(temp => temp.Capacity);
		}
		
		private StatisticsValue BuildBuilding(EconomicBuildingStatistic building, int capacity)
		{
			return new StatisticsValue(building.Name,
				BuildDefaultString("capacity", building.Name), BuildValue(capacity),
				StatisticsColor.Normal);
		}
	}
}
