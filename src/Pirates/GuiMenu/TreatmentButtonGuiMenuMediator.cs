using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Treatment button of the Infirmary: opens the treatment window.
    /// </summary>
    public class TreatmentButtonGuiMenuMediator : GuiMenuMediatorBase<TreatmentButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public TreatmentButtonGuiMenuMediator()
            : base("treatment")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.TREAT_RESURRECTION, null);
        }
    }
}
