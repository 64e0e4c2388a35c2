/*
 * Window data naming the tab that ClanRotationWindowMediator.ShowStart opens; without it the
 * mediator keeps its current tab.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanRotationWindowData : WindowData
    {
        public ClanRotationTabId TabId;

        public ClanRotationWindowData() { }

        public ClanRotationWindowData(ClanRotationTabId tabId) : base()
        {
            TabId = tabId;
        }
    }
}
