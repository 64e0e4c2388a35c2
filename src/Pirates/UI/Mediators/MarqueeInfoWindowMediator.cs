/*
 * Runs a window with two tabs and a bottom info bar: an info-and-upgrade tab run by
 * InfoUpgradeMediator and a map navigator tab run by MapNavigatorMediator. Mediate creates,
 * injects and mediates both child mediators, and passes itself to the navigator so its actions can
 * refer back to this window. ShowStart reads PersonalAccountWindowData, shows the building name
 * and selects the stored tab. The navigator's ShowStart runs only when the Navigator tab is
 * selected, while HideStart always hides both children and removes UI links.
 */
using Injection;
using Locations;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public sealed class MarqueeInfoWindowMediator : LocalizedWindowMediator<MarqueeInfoWindowView>
    {
        [Inject]
        private IInject _inject;

        private InfoUpgradeMediator _infoUpgradeMediator;

        private MapNavigatorMediator _mapNavigatorMediator;

        private PersonalAccountWindowData _windowData;

        public MarqueeInfoWindowMediator()
        { }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.TabBar.TabChangedEvent       += OnTabChangedEvent;

            _infoUpgradeMediator                = new InfoUpgradeMediator();
            _inject.Inject(_infoUpgradeMediator);
            // The info mediator is given this window's Id with its tab view; its close request and
            // building update events are hooked right after.
            _infoUpgradeMediator.Mediate(Target.InfoAccountTabView, Id);
            _infoUpgradeMediator.NEED_CLOSE_WINDOW  += OnNeedCloseWindow;
            _infoUpgradeMediator.UpdateDataEvent    += OnDataUpdated;

            _mapNavigatorMediator               = new MapNavigatorMediator(this);
            _inject.Inject(_mapNavigatorMediator);
            _mapNavigatorMediator.Mediate(Target.MapNavigatorTabView);

            // The bottom bar is activated before Initialize, and its CHANGE event opens the
            // navigator bonuses window.
            Target.BottomContainer.gameObject.SetActive(true);
            Target.BottomContainer.Initialize();
            Target.BottomContainer.CHANGE   += OnMoreInfoClick;

            // The navigator tab's upgrade-info button only switches this window to the Info tab.
            Target.MapNavigatorTabView.ON_UPGRADE_INFO_CLICK   += OnUpgradeInfoClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.TabBar.TabChangedEvent               -= OnTabChangedEvent;

            _infoUpgradeMediator.NEED_CLOSE_WINDOW      -= OnNeedCloseWindow;
            _infoUpgradeMediator.UpdateDataEvent        -= OnDataUpdated;

            _mapNavigatorMediator.UnMediate();

            Target.MapNavigatorTabView.ON_UPGRADE_INFO_CLICK    -= OnUpgradeInfoClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // Cast with 'as', so window data of another type leaves _windowData null. Then the
            // building name, the tab switch and the close button all fail.
            _windowData = Data as PersonalAccountWindowData;

            SetBuildingName(_windowData.CurrentBuilding);
            _infoUpgradeMediator.ShowStart(_windowData);
            // The stored tab from the window data picks the tab shown on opening.
            Target.TabBar.SelectedTabIndex      = (int)_windowData.Tab;
            Target.BottomContainer.SetTitleText(_localizationManager.Get("marquee_description"));
            Target.BottomContainer.SetButtonText(_localizationManager.Get("more_info"));
            // Registers the info tab view under its UI link key while shown; HideStart removes it
            // through UnlinkUIs.
            LinkUIKey(UILinkKey.IInfoUpgradeView, Target.InfoAccountTabView);
        }

        public override void HideStart()
        {
            base.HideStart();
            _infoUpgradeMediator.HideStart();
            _mapNavigatorMediator.HideStart();
            UnlinkUIs();
        }

        private void OnMoreInfoClick()
        {
            _windowManager.Open(true, WindowId.NAVIGATOR_BONUSES, null);
        }

        private void OnUpgradeInfoClick()
        {
            Target.TabBar.SelectedTabIndex = (int) MarqueeInfoWindowTab.Info;
        }

        private void OnDataUpdated(LocationBuilding building)
        {
            SetBuildingName(building);
        }

        protected override void OnCloseButton()
        {
            // With CloseAsBack set, closing goes back to the previous window instead of the normal
            // close.
            if (_windowData.CloseAsBack)
                Back();
            else
                base.OnCloseButton();
        }

        private void OnNeedCloseWindow()
        {
            // The info tab asks to close; false is passed to Close.
            Close(false);
        }

        private void SetBuildingName(LocationBuilding building)
        {
            Target.SetBuildingNameAndLevel(_localizationManager.Get(building.BuildingInfo.name));
        }

        private void OnTabChangedEvent(int tab)
        {
            // The tab index is written back into the window data as a PersonalAccountWindowTab,
            // which ShowStart reads to choose the tab. Only the Navigator tab starts the navigator
            // mediator.
            _windowData.Tab = (PersonalAccountWindowTab) tab;
            if (tab == (int) MarqueeInfoWindowTab.Navigator)
                _mapNavigatorMediator.ShowStart();
        }
    }
}
