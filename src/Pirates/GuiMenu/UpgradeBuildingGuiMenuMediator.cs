using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Upgrade button: opens the upgrade window of the selected building, or of the selected row of walls.
    /// </summary>
    public class UpgradeBuildingGuiMenuMediator : GuiMenuMediatorBase<UpgradeBuildingGuiMenuView>
    {
        [Inject]
        private global::Managers.ActionManager _actionManager;

        public UpgradeBuildingGuiMenuMediator()
            : base("upgrade")
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            LinkUI(UILinkKey.UpgradeBuildingGuiMenuView);
        }

        protected override void ClickHandler()
        {
            _actionManager.AddAction(BuildingCollection != null && BuildingCollection.Length > 0
                ? new ActionOpenBuildingInfo(BuildingCollection)
                : new ActionOpenBuildingInfo(Building));
        }
    }
}
