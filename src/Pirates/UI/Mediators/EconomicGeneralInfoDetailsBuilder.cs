/*
 * Builds the general economy statistics window: a construction speed container, its time-bonus
 * container, then research speed and its time bonuses, then craft speed. The two speed containers
 * are always created here, even with no bonuses, so a second builder or oracle row can be appended
 * to them. Those rows show a check icon when the matching boost item is among the active boosts
 * and a cross otherwise. Item ids for those boosts are looked up once per action type and kept in
 * a static cache shared by every instance.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Pirates.Managers;
using Pirates.UI.Models;
using UnityEngine;
using Records;
using Types;

namespace Pirates.UI.Mediators
{
	public sealed class EconomicGeneralInfoDetailsBuilder : StatisticsBuilder<EconomicGeneralInfoStatisticData, StatisticsDetailWindowModel>
	{
		/// <summary>
		/// Filled lazily by GetImageByExistedItem; being static, the first lookup for an action
		/// type serves all later builders.
		/// </summary>
		private static readonly Dictionary<ItemActionType, int> _itemIdsMap = new Dictionary<ItemActionType, int>();

		[Inject]
		private BoostsManager _boostsManager;
		
		[Inject]
		private ItemsMap _itemsMap;


		public EconomicGeneralInfoDetailsBuilder(IStatisticRequest<EconomicGeneralInfoStatisticData> request) : base(request)
		{
		}

		protected override StatisticsDetailWindowModel BuildModel(EconomicGeneralInfoStatisticData data)
		{
			var model = new StatisticsDetailWindowModel();
			model.Title = BuildDefaultString(UIText.Statistics, "general_info");

			var container = ForceBuildContainerStatisticsValue(model.EconomyDetails, "construction_speed",
				data.ConstructionSpeedBonuses);
			BuildSecondBuilder(container);
			BuildContainerStatisticsValue(model.EconomyDetails, data.ConstructionTimeBonuses);

			container = ForceBuildContainerStatisticsValue(model.EconomyDetails, "researches_speed",
				data.ResearchesSpeedBonuses);
			BuildOracle(container);
			BuildContainerStatisticsValue(model.EconomyDetails, data.ResearchesTimeBonuses);
			BuildContainerStatisticsValue(model.EconomyDetails, "craft_speed", data.CraftSpeedBonuses);

			return model;
		}

		/// <summary>
		/// Always creates and appends the container, even for an empty bonus list, with one
		/// Normal-coloured row per bonus labelled from the lower-cased bonus type and the bonus
		/// name, so callers get a non-null container to extend.
		/// </summary>
		private ContainerStatisticsValue ForceBuildContainerStatisticsValue(List<ContainerStatisticsValue> result,
			string name, List<BonusStatistic> bonuses)
		{
			var container = new ContainerStatisticsValue(name, _localizationManager.Get(name),
				BuildBonusesValue(bonuses));
			foreach (var bonus in bonuses)
			{
				var item = new StatisticsValue(bonus.Name, BuildDefaultString(bonus.Type.ToString().ToLower(), bonus.Name),
					BuildBonusValue(bonus.Value),
					StatisticsColor.Normal);
				container.Items.Add(item);
			}

			result.Add(container);
			return container;
		}

		private void BuildSecondBuilder(ContainerStatisticsValue container)
		{
			// Returns without adding a row when given no container.
			if (container == null)
			{
				return;
			}

			var item = new StatisticsWithIconValue("second_builder", _localizationManager.Get("second_builder"),
				string.Empty,
				GetImageByExistedItem(ItemActionType.AdditionalBuilder));
			container.Items.Add(item);
		}

		private void BuildOracle(ContainerStatisticsValue container)
		{
			if (container == null)
			{
				return;
			}

			var item = new StatisticsWithIconValue("oracle", _localizationManager.Get("oracle"), string.Empty,
				GetImageByExistedItem(ItemActionType.AdditionalResearch));
			container.Items.Add(item);
		}

		private AsyncSprite GetImageByExistedItem(ItemActionType actionType)
		{
			// On first use for an action type, caches the first item id the items map reports for
			// it; if it reports none, the type's default value is cached instead.
			if (!_itemIdsMap.ContainsKey(actionType))
			{
				_itemIdsMap.Add(actionType, _itemsMap.GetByActionType(actionType).FirstOrDefault());
			}

			var id = _itemIdsMap[actionType];
			// The icon reflects only whether some active boost carries that id.
			var isExisted = _boostsManager.ActiveBoosts.Exists(temp => temp.id.Equals(id));
			var sprite = isExisted ? _spriteManager.GetSprite("icon_check") : _spriteManager.GetSprite("icon_cross");
			return sprite;
		}
	}
}
