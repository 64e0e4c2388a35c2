using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Train button of the Barrack: opens the choice of troops to train.
    /// </summary>
    public class UnitTrainButtonGuiMenuMediator : GuiMenuMediatorBase<UnitTrainButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public UnitTrainButtonGuiMenuMediator()
            : base("train")
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            LinkUI(UILinkKey.UnitTrainButtonGuiMenuView);
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.SELECT_FOR_CREATE_TROOPS, null);
        }
    }
}
