/*
 * Drives the statistics window. On show it creates one builder per tab, injects and subscribes
 * each, and builds the selected tab. Switching tabs builds that tab's builder, and hiding
 * unsubscribes them all. Clicking economics items or buttons, or military rows, opens the detail
 * window with a builder created for that click.
 */
using Pirates.Managers;
using Injection;
using Pirates.UI.Models;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public sealed class StatisticsWindowMediator : LocalizedWindowMediator<StatisticsWindowView>
	{
		[Inject]
		private StatisticsManager _statisticsManager;

		[Inject]
		private IInject _inject;

		private IStatisticsBuilder[] _builders;

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.TabBarComponent.TabChangedEvent += TabBarComponentOnTabChangedEvent;
			Target.ContentEconomics.ON_ITEM_CLICK += ContentEconomicsOnItemClick;
			Target.ContentEconomics.BTN_SHOW_TOTAL_VALUES_CLICK += OnContentEconomicsBtnShowTotalValuesClicked;
			Target.ContentEconomics.BTN_SHOW_CARAVANS_CLICK += OnContentEconomicsBtnShowCaravansClicked;
			Target.ContentMilitary.ON_ITEM_CLICK += ContentMilitaryOnOnItemClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.TabBarComponent.TabChangedEvent -= TabBarComponentOnTabChangedEvent;
			Target.ContentEconomics.ON_ITEM_CLICK -= ContentEconomicsOnItemClick;
			Target.ContentEconomics.BTN_SHOW_TOTAL_VALUES_CLICK -= OnContentEconomicsBtnShowTotalValuesClicked;
			Target.ContentEconomics.BTN_SHOW_CARAVANS_CLICK -= OnContentEconomicsBtnShowCaravansClicked;
			Target.ContentMilitary.ON_ITEM_CLICK -= ContentMilitaryOnOnItemClick;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			// Array order must match the tab bar's indices, because the tab index is used directly
			// as the array index: 0 economics, 1 military, 2 hero, 3 power.
			_builders = new IStatisticsBuilder[]
			{
				new EconomicBuilder(_statisticsManager.Economic, Target.ContentEconomics),
				new MilitaryBuilder(_statisticsManager.Military, Target.ContentMilitary),
				new HeroBuilder(_statisticsManager.Hero, Target.ContentHero),
				new PowerBuilder(_statisticsManager.Power, Target.ContentPower)
			};

			// Injection has to come before AddListeners and Build, because building uses the
			// injected localization and sprite services.
			foreach (var temp in _builders)
			{
				_inject.Inject(temp);
				temp.AddListeners();
			}

			// Builds the currently selected tab right away instead of waiting for a tab change
			// event.
			TabBarComponentOnTabChangedEvent(Target.TabBarComponent.SelectedTabIndex);
		}

		public override void HideStart()
		{
			base.HideStart();
			
			// Builders are unsubscribed but kept; the next ShowStart replaces them with new ones.
			foreach (var temp in _builders)
				temp.RemoveListeners();
		}

		private void TabBarComponentOnTabChangedEvent(int i)
		{
			_builders[i].Build();
		}

		private void ContentEconomicsOnItemClick(ContainerStatisticsValue containerStatisticsValue)
		{
			// The clicked row's Key is the resource id set by EconomicBuilder, and it is used to
			// fetch that resource's details.
			var builder = new EconomicResourceDetailsBuilder(_statisticsManager.GetEconomicResourceDetails(containerStatisticsValue.Key));
			_inject.Inject(builder);

			_windowManager.Open(true, WindowId.STATISTICS_DETAIL_WINDOW, new StatisticsDetailWindowData(builder));
		}

		private void OnContentEconomicsBtnShowTotalValuesClicked()
		{
			var builder = new EconomicGeneralInfoDetailsBuilder(_statisticsManager.EconomicGeneralInfo);
			_inject.Inject(builder);

			_windowManager.Open(true, WindowId.STATISTICS_DETAIL_WINDOW, new StatisticsDetailWindowData(builder));
		}

		private void OnContentEconomicsBtnShowCaravansClicked()
		{
			var builder = new EconomicCaravansDetailsBuilder(_statisticsManager.EconomicCaravan);
			_inject.Inject(builder);

			_windowManager.Open(true, WindowId.STATISTICS_DETAIL_WINDOW, new StatisticsDetailWindowData(builder));
		}

		private void ContentMilitaryOnOnItemClick(ContainerStatisticsValue containerStatisticsValue)
		{
			// The row's Key holds the detail type boxed by MilitaryBuilder. It is unboxed as int
			// and then cast to the enum.
			var type = (ContentMilitaryDetailType) (int) containerStatisticsValue.Key;
			IStatisticsBuilder builder = null;
			
			if (type == ContentMilitaryDetailType.General)
				builder = new MilitaryGeneralInfoBuilder(_statisticsManager.MilitaryGeneralInfo);
			else if (type == ContentMilitaryDetailType.Troops)
				builder = new MilitaryTroopsBuilder(_statisticsManager.MilitaryTroops);
			_inject.Inject(builder);
			
			_windowManager.Open(true, WindowId.STATISTICS_DETAIL_WINDOW, new StatisticsDetailWindowData(builder));
		}
	}
}
