/*
 * Builds the caravans statistics window model from market data: a title and one market container
 * listing allowed caravan capacity and tax. A caravan speed bonus row is added to that container
 * only when the bonus is positive.
 */
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators 
{
	public sealed class EconomicCaravansDetailsBuilder : StatisticsBuilder<EconomicCaravanStatisticData, StatisticsDetailWindowModel>
	{
		public EconomicCaravansDetailsBuilder(IStatisticRequest<EconomicCaravanStatisticData> request) : base(request)
		{
		}
		
		protected override StatisticsDetailWindowModel BuildModel(EconomicCaravanStatisticData data)
		{
			var model = new StatisticsDetailWindowModel();
			model.Title = BuildDefaultString(UIText.Statistics, "caravans");

			var container = BuildContainerStatisticsValue(model.EconomyDetails, BuildDefaultString("bldng", "market"), string.Empty, false);
			container.Items.Add(BuildStatisticsValue("caravans_allowed_capacity", data.Market.Capacity));
			container.Items.Add(BuildBonusStatisticsValue("tax", data.Market.Tax));
			// A zero or negative speed bonus adds no row, so the container then holds just
			// capacity and tax.
			if (data.Market.CaravansSpeedBonus > 0)
			{
				container.Items.Add(BuildBonusStatisticsValue("bns_caravans_speed", data.Market.CaravansSpeedBonus));
			}

			return model;
		}
	}
}
