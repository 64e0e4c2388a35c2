/*
 * Builds the troops statistics window as category containers in MilitaryDetails. The attack,
 * defence and hit point categories each hold an all-troops bonus container followed by one
 * container per unit that has bonuses. A category for the SpySpeedBonuses is added only when those
 * bonus values do not sum to zero.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators 
{
	public sealed class MilitaryTroopsBuilder : StatisticsBuilder<MilitaryTroopsStatisticData, StatisticsDetailWindowModel>
	{
		public MilitaryTroopsBuilder(IStatisticRequest<MilitaryTroopsStatisticData> request) : base(request)
		{
		}

		protected override StatisticsDetailWindowModel BuildModel(MilitaryTroopsStatisticData data)
		{
			var model = new StatisticsDetailWindowModel();
			model.Title = BuildDefaultString(UIText.Statistics, "troops");

			BuildAttack(model, data);
			BuildDefence(model, data);
			BuildHp(model, data);
			BuildSpySpeed(model, data);
			return model;
		}

		private void BuildAttack(StatisticsDetailWindowModel result, MilitaryTroopsStatisticData data)
		{
			// The category is added to MilitaryDetails whatever containers it ends up holding.
			var categoryContainer = new CategoryContainerStatisticsValue(string.Empty, _localizationManager.Get(UIText.Attack));

			this.BuildContainerStatisticsValue(categoryContainer.Items, "damage_all_troops", data.DamageAllTroopsBonuses);

			foreach (var unit in data.UnitDamages)
			{
				if (unit.Bonuses.Count == 0)
				{
					continue;
				}

				// Per-unit containers are titled with the localized name of the unit's first
				// bonus. Units without bonuses are skipped, which also keeps that index in range.
				this.BuildContainerStatisticsValue(categoryContainer.Items, _localizationManager.Get(unit.Bonuses[0].Name), unit.Bonuses);
			}
			
			result.MilitaryDetails.Add(categoryContainer);
		}
		
		private void BuildDefence(StatisticsDetailWindowModel result, MilitaryTroopsStatisticData data)
		{
			var categoryContainer = new CategoryContainerStatisticsValue(string.Empty, _localizationManager.Get(UIText.Defence));

			this.BuildContainerStatisticsValue(categoryContainer.Items, "defence_all_troops", data.DefenceAllTroopsBonuses);

			foreach (var unit in data.UnitDefences)
			{
				if (unit.Bonuses.Count == 0)
				{
					continue;
				}

				this.BuildContainerStatisticsValue(categoryContainer.Items, _localizationManager.Get(unit.Bonuses[0].Name), unit.Bonuses);
			}
			
			result.MilitaryDetails.Add(categoryContainer);
		}
		
		private void BuildHp(StatisticsDetailWindowModel result, MilitaryTroopsStatisticData data)
		{
			// When no unit has any HP bonus, the per-unit loop is bypassed and only the all-troops
			// container remains.
			var count = data.UnitHps.Sum(temp => temp.Bonuses.Count);
			var categoryContainer = new CategoryContainerStatisticsValue(string.Empty, _localizationManager.Get("hp"));

			this.BuildContainerStatisticsValue(categoryContainer.Items, "hp_all_troops", data.HpAllTroopsBonuses);

			if (count > 0)
			{
				foreach (var unit in data.UnitHps)
				{
					if (unit.Bonuses.Count == 0)
					{
						continue;
					}

					this.BuildContainerStatisticsValue(categoryContainer.Items, _localizationManager.Get(unit.Bonuses[0].Name), unit.Bonuses);
				}
			}
			
			result.MilitaryDetails.Add(categoryContainer);
		}
		
		private void BuildSpySpeed(StatisticsDetailWindowModel result, MilitaryTroopsStatisticData data)
		{
			// Bonuses that cancel to a zero sum hide the category, just as having none does.
			var count = data.SpySpeedBonuses.Sum(temp => temp.Value);
			if (count == 0)
			{
				return;
			}
			
			var categoryContainer = new CategoryContainerStatisticsValue(string.Empty, _localizationManager.Get("sky_speed"));
			this.BuildContainerStatisticsValue(categoryContainer.Items, "sky_speed", data.SpySpeedBonuses);
			result.MilitaryDetails.Add(categoryContainer);
		}
	}
}
