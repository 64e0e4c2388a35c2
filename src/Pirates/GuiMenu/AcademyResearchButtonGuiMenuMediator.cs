/*
 * Links this button to its UI key and opens the research window when it is clicked.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The research button of the Academy: opens the research window.
    /// </summary>
    public class AcademyResearchButtonGuiMenuMediator : GuiMenuMediatorBase<AcademyResearchButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public AcademyResearchButtonGuiMenuMediator()
            : base("researches")
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            // Linking happens after base.Mediate has taken the value, under the
            // AcademyResearchButtonGuiMenuView key.
            LinkUI(UILinkKey.AcademyResearchButtonGuiMenuView);
        }

        protected override void ClickHandler()
        {
            // The research window is opened with no data.
            _windowsManager.Open(WindowId.RESEARCH_WINDOW, null);
        }
    }
}
