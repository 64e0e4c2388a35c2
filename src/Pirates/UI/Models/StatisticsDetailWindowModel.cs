/*
 * Holds what the statistics detail window displays, as filled in by the statistics builders. That
 * is a title, an optional resource header, and lists of economy containers, military categories
 * and general rows. The lists are readonly and created in the constructor, so builders append to
 * them and never find them null.
 */
using System.Collections.Generic;
using Core;

namespace Pirates.UI.Models
{
	public sealed class EconomyDetailItemModel : Observable
	{
	}

	public sealed class ItemListScrollModel : Observable
	{
	}

	public sealed class MilitaryDetailListItemsModel : Observable
	{
	}

	public sealed class StatisticsDetailWindowModel : Observable
	{
		public string Title { get; internal set; }
		public ContainerStatisticsWithIconValue ResourceEconomyHeader { get; internal set; }
		public readonly List<ContainerStatisticsValue> EconomyDetails;
		public readonly List<CategoryContainerStatisticsValue> MilitaryDetails;
		public readonly List<StatisticsValue> GeneralItems;

		public StatisticsDetailWindowModel()
		{
			EconomyDetails = new List<ContainerStatisticsValue>();
			MilitaryDetails = new List<CategoryContainerStatisticsValue>();
			GeneralItems = new List<StatisticsValue>();
		}
	}
}
