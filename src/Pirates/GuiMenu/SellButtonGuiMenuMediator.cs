using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Sell button of a decoration: removes it from the island once the player confirms.
    /// </summary>
    public class SellButtonGuiMenuMediator : GuiMenuMediatorBase<SellButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;
        [Inject]
        private global::Managers.ActionManager _actionManager;

        public SellButtonGuiMenuMediator()
            : base("sell")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.REMOVE_ISLAND_POPUP, new RemoveIslandWindowData(() => _actionManager.AddAction(new ActionRemoveLandscape(Building.ObjectId))));
        }
    }
}
