using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The name label of the ring menu: shows the selected building's name and level.
    /// </summary>
    public class TextNameMediator : GuiMenuMediatorBase<NameTextGuiMenuView>
    {
        [Inject]
        private LocalizationManager _localizationManager;

        public TextNameMediator()
            : base(string.Empty)
        {
        }

        public override void Show()
        {
            base.Show();
            Target.NameText = string.Format("{0} ({1})", _localizationManager.Get(Building.BuildingInfo.name), Building.Level);
        }

        protected override void ClickHandler()
        {
        }
    }
}
