/*
 * Drives the upgrade-info window by handing its content to a child InfoUpgradeMediator that this
 * class creates, injects and owns. Mediate builds the child and subscribes to its close, back and
 * data-update events, and UnMediate removes those handlers and tears the child down. ShowStart
 * reads the window data, sets the building title and passes the data to the child. HideStart stops
 * the child and drops the UI links made on show. The child's events come back here to close the
 * window, go back, or refresh the title.
 */
using System.Linq;
using Injection;
using Locations;
using Pirates.Managers;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Views;

namespace Pirates.UI.Mediators
{
    public class InfoUpgradeWindowMediator : BaseWindowMediator<InfoUpgradeWindowView>
    {
        [Inject]
        private IInject _inject;

        [Inject]
        private LocalizationManager _localizationManager;

        private InfoUpgradeMediator _infoUpgradeMediator;

        private InfoUpgradeWindowData _windowData;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            // A new child is made on each Mediate. Its injected fields are filled before its own
            // Mediate runs, so it can use them there; it also receives this window's Id.
            _infoUpgradeMediator = new InfoUpgradeMediator();
            _inject.Inject(_infoUpgradeMediator);
            _infoUpgradeMediator.Mediate(value, Id);
            _infoUpgradeMediator.NEED_CLOSE_WINDOW += OnNeedCloseWindow;
            _infoUpgradeMediator.UpdateDataEvent += OnDataUpdated;
            _infoUpgradeMediator.NEED_BACK += OnNeedToBack;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            _infoUpgradeMediator.NEED_CLOSE_WINDOW -= OnNeedCloseWindow;
            _infoUpgradeMediator.UpdateDataEvent -= OnDataUpdated;
            _infoUpgradeMediator.NEED_BACK -= OnNeedToBack;
            _infoUpgradeMediator.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            // This must be stored before SetBuildingName and OnDataUpdated run, because both read
            // it. A Data object of any other type leaves it null.
            _windowData = Data as InfoUpgradeWindowData;
            SetBuildingName();
            _infoUpgradeMediator.ShowStart(_windowData);
            LinkUIKey(UILinkKey.IInfoUpgradeView, Target);
        }

        public override void HideStart()
        {
            base.HideStart();
            _infoUpgradeMediator.HideStart();
            UnlinkUIs();
        }

        private void OnDataUpdated(LocationBuilding building)
        {
            SetBuildingName();
        }

        protected override void OnCloseButton()
        {
            // With CloseAsBack set, the close button goes back instead of closing the window.
            if (_windowData != null && _windowData.CloseAsBack)
                Back();
            else
                base.OnCloseButton();
        }

        public void OnNeedToBack()
        {
            Back();
        }

        private void OnNeedCloseWindow() {
            Close(false);
        }

        private void SetBuildingName()
        {
            // With more than one building, a title is set only when the first building is a wall,
            // and it uses the shared Walls text. A single building shows its own localized name.
            // Both branches pass level 0.
            if (_windowData.CurrentBuildings != null && _windowData.CurrentBuildings.Length > 1) {
                var firstBuilding = _windowData.CurrentBuildings.First();
                if (firstBuilding.BuildingInfo.type == BuildingType.Wall) {
                    Target.SetBuildingNameAndLevel(_localizationManager.Get(UIText.Walls), 0);
                }
            } else {
                Target.SetBuildingNameAndLevel(_localizationManager.Get(_windowData.CurrentBuilding.BuildingInfo.name), 0);
            }
        }
    }
}
