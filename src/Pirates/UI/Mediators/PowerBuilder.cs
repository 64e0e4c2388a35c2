/*
 * Builds the power tab model: four rows, for buildings, troops, researches and hero, each showing
 * its power as a rounded number with an icon, plus a total that is their plain integer sum.
 */
using Pirates.Managers;
using UnityEngine;
using Core;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators
{
	public sealed class PowerBuilder : StatisticsBuilder<PowerStatisticData, ContentPowerModel>
	{
		private const string kBuildingIcon = "icon_buildings";
		private const string kTroopsIcon = "icon_troops";
		private const string kResearchesIcon = "icon_info";
		private const string kHeroIcon = "icon_hero_statistics";

		public PowerBuilder(Pirates.Managers.IStatisticRequest<Managers.PowerStatisticData> request, Core.BehaviourWithModel<ContentPowerModel> view) : base(request, view)
		{
		}

		protected override ContentPowerModel BuildModel(PowerStatisticData data)
		{
			// The nested initializer calls Add on the model's existing Items list instead of
			// assigning a new list, so rows appear in the listed order.
			return new ContentPowerModel
				{
					TotalPower = CalculateTotalPower(data),
					Items =
				{
					BuildPowerItem("bldngs", kBuildingIcon, data.Buildings),
					BuildPowerItem("troops", kTroopsIcon, data.Troops),
					BuildPowerItem(UIText.Researches, kResearchesIcon, data.Researches),
					BuildPowerItem(UIText.Hero, kHeroIcon, data.Hero)
				}
				};
		}

		private StatisticsWithIconValue BuildPowerItem(string key, string icon, int value)
		{
			return new StatisticsWithIconValue(key, _localizationManager.Get(key), BuildValue(value), _spriteManager.GetAsyncSprite(icon));
		}

		private int CalculateTotalPower(PowerStatisticData data)
		{
			// Plain int addition, e.g. 100 + 20 + 5 + 50 gives 175.
			return data.Buildings + data.Hero + data.Researches + data.Troops;
		}
	}
}
