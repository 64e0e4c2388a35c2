/*
 * Renders the statistics detail window model: a title, an optional resource header, and pooled
 * views for economy, three-column, military and general rows. Each apply first returns all pooled
 * instances, then takes one per model entry, and finally hides the instances left unused, so row
 * counts can change between models.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Pirates.UI.Models;
using Utilities;

namespace Pirates.UI.Views
{
	public sealed class StatisticsDetailWindowView : LocalizedWindowViewWithModel<StatisticsDetailWindowModel>
	{
		[UnityEngine.SerializeField]
		internal ContainerStatisticsWithIconView ResourceEconomyHeader;
		[UnityEngine.SerializeField]
		private ComponentPoolFactory _economyDetailsPoolFactory;
		[UnityEngine.SerializeField]
		private ComponentPoolFactory _militaryDetailsPoolFactory;
		[UnityEngine.SerializeField]
		private ComponentPoolFactory _generalItemsPoolFactory;
		[UnityEngine.SerializeField]
		private ComponentPoolFactory _threeColumnsItemsPoolFactory;

		public override IEnumerable<ALocalizedField> LocalizedFields { get { return GetComponentsInChildren<ALocalizedField>(true); } }

		protected override void OnApplyModel(StatisticsDetailWindowModel model)
		{
			base.OnApplyModel(model);

			if (model == null)
				return;

			TitleLabel = model.Title;

			ResourceEconomyHeader.Model = model.ResourceEconomyHeader;
			// The header's parent object is hidden when there is no header model.
			ResourceEconomyHeader.transform.parent.gameObject.SetActive(null != model.ResourceEconomyHeader);

			// The general items block is moved to sibling index 1 and is shown only when it has
			// items. Detail rows start at position 2 when it is shown, otherwise at 1.
			var index = model.GeneralItems.Count > 0 ? 2 : 1;
			_generalItemsPoolFactory.gameObject.SetActive(model.GeneralItems.Count > 0);
			_generalItemsPoolFactory.transform.SetSiblingIndex(1);

			_economyDetailsPoolFactory.PutInstancesToPool();
			_militaryDetailsPoolFactory.PutInstancesToPool();
			_generalItemsPoolFactory.PutInstancesToPool();
			_threeColumnsItemsPoolFactory.PutInstancesToPool();

			foreach (var economyResourceDetailsModel in model.EconomyDetails)
			{
				ContainerStatisticsView containerStatisticsView = null;
				// Three-column containers get their own view type from a separate pool, and all
				// other containers use the economy pool. Both share the running index.
				if (economyResourceDetailsModel is ThreeColumnsContainerStatisticsValue)
					containerStatisticsView = _threeColumnsItemsPoolFactory.Get<ThreeColumnsContainerStatisticsView>(index++);
				else
					containerStatisticsView = _economyDetailsPoolFactory.Get<ContainerStatisticsView>(index++);

				AddLocalizedField(containerStatisticsView);
				containerStatisticsView.Model = economyResourceDetailsModel;
			}

			// Military rows restart from the same starting position as the economy rows.
			index = model.GeneralItems.Count > 0 ? 2 : 1;

			foreach (var militaryDetailsModel in model.MilitaryDetails)
			{
				var view = _militaryDetailsPoolFactory.Get<CategoryContainerStatisticsView>(index++);
				AddLocalizedField(view);
				view.Model = militaryDetailsModel;
			}

			foreach (var generalItemModel in model.GeneralItems)
			{
				// General items are fetched without a position, unlike the detail rows.
				var view = _generalItemsPoolFactory.Get<StatisticsView>();
				AddLocalizedField(view);
				view.Model = generalItemModel;
			}

			_economyDetailsPoolFactory.HideUnusedInstances();
			_militaryDetailsPoolFactory.HideUnusedInstances();
			_generalItemsPoolFactory.HideUnusedInstances();
			_threeColumnsItemsPoolFactory.HideUnusedInstances();
		}

		protected override void OnModelChanged(StatisticsDetailWindowModel model)
		{
		}
	}
}
