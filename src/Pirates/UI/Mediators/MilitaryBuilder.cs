/*
 * Builds the military tab model: one top row with the rounded troop total under a fixed icon, and
 * two bottom rows, General and Troops, that carry only a localized title and an icon. Their Key is
 * the detail type, which the mediator casts back to pick the detail builder when a row is clicked.
 */
using System.Collections.Generic;
using Pirates.Managers;
using System;
using UnityEngine;
using Core;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators
{
	public sealed class MilitaryBuilder : StatisticsBuilder<MilitaryStatisticData, ContentMilitaryModel>
	{
		private const string kTroopsTotalIcon = "icon_all_troops";

		public MilitaryBuilder(Pirates.Managers.IStatisticRequest<Managers.MilitaryStatisticData> request, Core.BehaviourWithModel<ContentMilitaryModel> view) : base(request, view)
		{
		}

		protected override ContentMilitaryModel BuildModel(MilitaryStatisticData data)
		{
			var result = new ContentMilitaryModel();

			result.TopItems.Add(new StatisticsWithIconValue(String.Empty, _localizationManager.Get("troops_total"), BuildValue(data.TroopsTotal), _spriteManager.GetAsyncSprite(kTroopsTotalIcon)));
			result.BottomItems.Add(BuildStatisticsWithIcon(ContentMilitaryDetailType.General, "general_info"));
			result.BottomItems.Add(BuildStatisticsWithIcon(ContentMilitaryDetailType.Troops, "troops"));

			return result;
		}

		private ContainerStatisticsWithIconValue BuildStatisticsWithIcon(ContentMilitaryDetailType type, string name)
		{
			// Icon names per detail type. History has an entry here, although only General and
			// Troops rows are built.
			var dict = new Dictionary<ContentMilitaryDetailType, string>();
			dict.Add(ContentMilitaryDetailType.General, "statistics_general_info");
			dict.Add(ContentMilitaryDetailType.Troops, "statistics_troops");
			dict.Add(ContentMilitaryDetailType.History, "statistics_history");
			return new ContainerStatisticsWithIconValue(type, _localizationManager.Get(name), String.Empty, _spriteManager.GetAsyncSprite(dict[type]));
		}
	}
}
