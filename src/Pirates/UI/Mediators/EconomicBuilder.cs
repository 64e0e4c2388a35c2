/*
 * Turns economic statistics into the economics tab model. Each resource in the data becomes one
 * top item with its localized name, a rounded hourly value, its icon and a red flag when the value
 * is negative.
 */
using Pirates.Managers;
using UnityEngine;
using Core;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators
{
	public sealed class EconomicBuilder : StatisticsBuilder<EconomicStatisticData, ContentEconomicsModel>
	{
		public EconomicBuilder(Pirates.Managers.IStatisticRequest<Managers.EconomicStatisticData> request, Core.BehaviourWithModel<ContentEconomicsModel> view) : base(request, view)
		{
		}

		protected override ContentEconomicsModel BuildModel(EconomicStatisticData data)
		{
			var result = new ContentEconomicsModel();

			foreach (var resource in data.Resources)
				result.TopItems.Add(BuildShortResource(resource));

			return result;
		}

		private ContainerStatisticsWithIconValue BuildShortResource(ShortResourceStatisticData resource)
		{
			// Key is the resource id, which the mediator passes back to fetch that resource's
			// details. An id missing from the six-entry icon map makes the lookup throw
			// KeyNotFoundException.
			return new ContainerStatisticsWithIconValue
				(
					resource.ResourceId,
					_localizationManager.Get(resource.Name),
					BuildValue(resource.Value) + " " + _localizationManager.Get("hourly"),
					_spriteManager.GetAsyncSprite(_resourceIconsMap[resource.ResourceId]),
					resource.Value < 0
				);
		}
	}
}
