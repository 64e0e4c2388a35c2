/*
 * Builds the hero tab model from hero statistics. Level and experience are copied, inventory
 * counts become general rows, and each bonus group becomes a container row in Statistics. Rows are
 * appended in a fixed order: slots, energy quantity, consumption, recovery, speed, damage, serial
 * attacks, monster easing, then critical hit. The base helpers skip any bonus group that is empty.
 */
using Pirates.Managers;
using UnityEngine;
using System.Linq;
using Core;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators
{
	public sealed class HeroBuilder : StatisticsBuilder<HeroStatisticData, ContentHeroModel>
	{
		public HeroBuilder(Pirates.Managers.IStatisticRequest<Managers.HeroStatisticData> request, Core.BehaviourWithModel<ContentHeroModel> view) : base(request, view)
		{
		}

		protected override ContentHeroModel BuildModel(HeroStatisticData data)
		{
			var result = new ContentHeroModel();
			BuildGeneraHeroInfo(result, data);
			BuildInventory(result, data);
			BuildHeroEnergyQuantity(result, data);

			// Consumption bonuses are forced negative in place so they always display as
			// reductions, e.g. 5 or -5 both become "-5%". This changes the request's own data, so
			// a rebuild finds them already negative, and they stay negative.
			foreach (var item in data.EnergyConsumptionBonuses)
				item.Value = -Mathf.Abs(item.Value);

			BuildContainerStatisticsValue(result.Statistics, "hero_energy_consumption", data.EnergyConsumptionBonuses);
			BuildContainerStatisticsValue(result.Statistics, "hero_energy_recovery", data.EnergyRecoveryBonuses);
			BuildContainerStatisticsValue(result.Statistics, "hero_speed", data.SpeedBonuses);
			BuildContainerStatisticsValue(result.Statistics, "hero_damage", data.DamageBonuses);
			// Serial attack bonuses are counts, so they show as rounded integers instead of signed
			// percentages.
			BuildContainerStatisticsRoundValue(result.Statistics, "hero_serial_attack_quantity", data.SerialAttackQuantityBonuses);
			BuildContainerStatisticsValue(result.Statistics, "hero_monster_easing", data.MonsterEasingBonuses);
			BuildContainerStatisticsValue(result.Statistics, "hero_critical_hit", data.CriticalHitBonuses);

			return result;
		}

		private void BuildHeroEnergyQuantity(ContentHeroModel result, HeroStatisticData data)
		{
			// The header shows the total energy (the default plus every bonus) in whole units and
			// is never red. The default amount and each bonus follow as child rows, and each bonus
			// is labelled "type: name".
			var ressult = BuildContainerStatisticsValue(result.Statistics, "hero_energy_quantity_by_default", BuildHeroEnergyValue(CalculateTotalHeroEnergy(data)), false);

			ressult.Items.Add(BuildEnergyStatisticsValue("hero_energy_quantity_by_default", data.Energy.QuantityByDefault));

			foreach (var bonus in data.Energy.Bonuses)
			{
				var key = BuildDefaultString(bonus.Type.ToString().ToLower(), bonus.Name);
				ressult.Items.Add(BuildEnergyStatisticsValue(key, bonus.Value));
			}
		}

		private Pirates.UI.Models.StatisticsValue BuildEnergyStatisticsValue(string key, float value)
		{
			return new Pirates.UI.Models.StatisticsValue(key, _localizationManager.Get(key), BuildHeroEnergyValue(value));
		}

		private string BuildHeroEnergyValue(float value)
		{
			// N0 drops decimals and groups thousands, e.g. 1234.6 becomes "1,235 units" under an
			// en-US culture, with "units" localized.
			return string.Format("{0:N0} {1}", value, _localizationManager.Get("units"));
		}

		private float CalculateTotalHeroEnergy(HeroStatisticData data)
		{
			var defaultValue = data.Energy.QuantityByDefault;
			return defaultValue + data.Energy.Bonuses.Sum(temp => temp.Value);
		}

		private void BuildGeneraHeroInfo(ContentHeroModel result, HeroStatisticData data)
		{
			result.Experience = data.Exp;
			result.NextExperience = data.NextExp;
			result.NextLevel = data.NextLevel;
			result.Level = data.Level;
		}

		private void BuildInventory(ContentHeroModel result, HeroStatisticData data)
		{
			result.GeneralStatistics.Add(BuildStatisticsValue("hero_items_quantity", data.Inventory.ItemsQuantity));
			result.GeneralStatistics.Add(BuildStatisticsValue("hero_materials_quantity", data.Inventory.MaterialsQuantity));
			result.GeneralStatistics.Add(BuildStatisticsValue("hero_runes_quantity", data.Inventory.RunesQuantity));

			// The slot header shows default plus additional slots. The additional row is added
			// only when that count is above zero.
			var ressult = BuildContainerStatisticsValue(result.Statistics, "here_items_slot_quantity", BuildValue(CalculateTotalInventorySlots(data)), false);
			ressult.Items.Add(BuildStatisticsValue("here_items_slot_by_default_quantity", data.Inventory.ItemsSlotByDefaultQuantity));
			
			if (data.Inventory.ItemsSlotAdditionalQuantity > 0)
				ressult.Items.Add(BuildStatisticsValue("here_items_slot_additional_quantity", data.Inventory.ItemsSlotAdditionalQuantity));
		}

		private float CalculateTotalInventorySlots(HeroStatisticData data)
		{
			return data.Inventory.ItemsSlotByDefaultQuantity + data.Inventory.ItemsSlotAdditionalQuantity;
		}
	}
}
