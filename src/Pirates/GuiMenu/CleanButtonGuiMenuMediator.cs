using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Clean button of trash: clears it from the island once the player confirms.
    /// </summary>
    public class CleanButtonGuiMenuMediator : GuiMenuMediatorBase<CleanButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;
        [Inject]
        private global::Managers.ActionManager _actionManager;

        public CleanButtonGuiMenuMediator()
            : base("clean")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.REMOVE_ISLAND_POPUP, new RemoveIslandWindowData(() => _actionManager.AddAction(new ActionRemoveLandscape(Building.ObjectId))));
        }
    }
}
